/*
 * A local store that does nothing: saves are discarded, LoadJson(string) returns null, and
 * LoadJson<T> hands an empty string to JsonUtility.
 */
using UnityEngine;

public class DummyLocalStore : DalleMex.Common.ILocalStore
{
    public DummyLocalStore()
    {
    }

    public string LoadJson(string fileName)
    {
        return null;
    }

    public void SaveJson(string fileName, object data)
    {
    }

    public void SaveTxt(string json, string data)
    {

    }

    public T LoadJson<T>(string fileName)
    {
        return JsonUtility.FromJson<T>(string.Empty);
    }
}

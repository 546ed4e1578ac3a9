/*
 * Persists data as files under Unity's persistentDataPath, keyed by file name. Binary data goes
 * through BinaryFormatter, and text and bytes are written raw. JSON is written with the plain
 * injected parser and read with the polymorphic one. Text and byte writes log an IOException
 * instead of throwing. Reads retry up to three times with a blocking one-second sleep between
 * attempts, then log and give up. A missing file gives null, an empty string or default(T),
 * depending on the method.
 */
using System;
using UnityEngine;
using System.IO;
using System.Threading;
using System.Runtime.Serialization.Formatters.Binary;
using DalleMex.Libraries.Backend;
using DalleMex.Common;

public class LocalStore: DalleMex.Common.ILocalStore
{
    #region Constructors

    private readonly IJsonParser _jsonSerializer;
    private readonly IJsonParser _polymorphJsonSerializer;

    public LocalStore(IJsonParser jsonSerializer, IJsonParser polymorphJsonSerializer)
    {
        _jsonSerializer = jsonSerializer;
        _polymorphJsonSerializer = polymorphJsonSerializer;
    }

    #endregion


    public void SaveBinary(object data, string fileName)
    {
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create replaces any existing file of the same name.
        FileStream file = File.Create(Application.persistentDataPath + "/" + fileName);
        bf.Serialize(file, data);
        file.Close();
    }

    public bool Lookup(string fileName)
    {
        string path = Application.persistentDataPath + "/" + fileName;
        return File.Exists(path);
    }

    /// <summary>
    /// Static, unlike the other members, so it needs no instance; it returns null when the file
    /// does not exist.
    /// </summary>
    public static object LoadBinary(string fileName)
    {
        string path = Application.persistentDataPath + "/" + fileName;
        object loadedData = null;
        if (File.Exists(path))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(path, FileMode.Open);
            loadedData = bf.Deserialize(file);
            file.Close();
        }
        return loadedData;
    }

    public void Delete(string fileName)
    {
        string path = Application.persistentDataPath + "/" + fileName;
        // A missing file is treated as already deleted, not as an error.
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    public void SaveTxt(string fileName, string data)
    {
        string path = Application.persistentDataPath + "/" + fileName;
        try
        {
            // Only IOException is caught; other exceptions, such as UnauthorizedAccessException,
            // reach the caller.
            File.WriteAllText(path, data);
        }
        catch (IOException e)
        {
            Log.Error("Write IOException: " + path + ", " + e.Message);
        }
    }

    public void SaveBytes(string fileName, byte[] data)
    {
        string path = Application.persistentDataPath + "/" + fileName;
        try
        {
            File.WriteAllBytes(path, data);
        }
        catch (IOException e)
        {
            Log.Error("Write IOException: " + path + ", " + e.Message);
        }
    }

    public byte[] LoadBytes(string fileName)
    {
        string path = Application.persistentDataPath + "/" + fileName;
        byte[] data = null;

        if (File.Exists(path))
        {
            // At most three reads: failures on tries 1 and 2 each sleep 1000 ms on the calling
            // thread. A read that keeps failing blocks about 2 s, then logs and returns null.
            int WAIT_PERIOD = 1000;
            int number_of_tries = 3;

            for (int i = 1; i <= number_of_tries; i++)
            {
                try
                {
                    data = File.ReadAllBytes(path);
                    break;
                }
                catch (IOException e)
                {
                    if (i < number_of_tries)
                    {
                        Thread.Sleep(WAIT_PERIOD);
                    }
                    else
                    {
                        Log.Error("Read IOException: " + path + ", " + e.Message);
                        break;
                    }
                }
            }
        }

        return data;
    }

    public void SaveJson(string fileName, object data)
    {
        string json = string.Empty;
        try
        {
            // A serialization exception is logged and leaves json empty, so nothing is written and
            // any existing file keeps its old contents.
            json = _jsonSerializer.SerializeObject(data);
        }
        catch (Exception e)
        {
            Log.Error("Zlyhal serialize " + fileName + ": " + e.Message);
        }
        // An empty serialized result is skipped the same way, so an empty file is never written
        // here.
        if (!string.IsNullOrEmpty(json))
        {
            SaveTxt(fileName, json);
        }
    }

    public T LoadJson<T>(string fileName)
    {
        string path = Application.persistentDataPath + "/" + fileName;
        string jsonString = string.Empty;
        if (File.Exists(path))
        {
            int WAIT_PERIOD = 1000;
            int number_of_tries = 3;
            for (int i = 1; i <= number_of_tries; i++)
            {
                try
                {
                    jsonString = File.ReadAllText(path);
                    break;
                }
                catch (IOException e)
                {
                    if (i < number_of_tries)
                    {
                        Thread.Sleep(WAIT_PERIOD);
                    }
                    else
                    {
                        Log.Error("Read IOException: " + path + ", " + e.Message);
                        break;
                    }
                }
            }
        }
        T loadedData = default(T);
        // A missing file, a failed read or an empty file all leave jsonString empty and return
        // default(T); a parse failure also returns default(T) after logging.
        if (jsonString != string.Empty)
        {
            try
            {
                // Reads go through the polymorphic parser, while SaveJson writes with the plain
                // one, so typed loads rely on the polymorphic parser handling that output.
                loadedData = _polymorphJsonSerializer.DeserializeObject<T>(jsonString);
            }
            catch (Exception e)
            {
                Log.Error("Zlyhal parse: " + path + ", " + e.Message);
            }
        }
        return loadedData;
    }

    /// <summary>
    /// Returns the raw text, or an empty string when the file is missing or every read fails; it
    /// never returns null.
    /// </summary>
    public string LoadJson(string fileName)
    {
        string path = Application.persistentDataPath + "/" + fileName;
        string jsonString = string.Empty;
        if (File.Exists(path))
        {
            int WAIT_PERIOD = 1000;
            int number_of_tries = 3;
            for (int i = 1; i <= number_of_tries; i++)
            {
                try
                {
                    jsonString = File.ReadAllText(path);
                    break;
                }
                catch (IOException e)
                {
                    if (i < number_of_tries)
                    {
                        Thread.Sleep(WAIT_PERIOD);
                    }
                    else
                    {
                        Log.Error("Read IOException: " + path + ", " + e.Message);
                        break;
                    }
                }
            }
        }
        return jsonString;
    }
}

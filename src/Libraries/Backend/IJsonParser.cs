/*
 * Serializes objects to strings and back, by generic argument or runtime Type.
 */
using System;

namespace DalleMex.Libraries.Backend
{
    public interface IJsonParser
    {
        string SerializeObject(object value);

        T DeserializeObject<T>(string value);

        object DeserializeObject(string value, Type type);
    }
}

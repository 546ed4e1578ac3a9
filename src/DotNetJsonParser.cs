/*
 * JSON parser built on DataContractJsonSerializer. Reading applies an ISO-style date format and
 * the public KnownTypes list, while writing uses default serializer settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using DalleMex.Libraries.Backend;

public class DotNetJsonParser : IJsonParser
{
	public List<Type> KnownTypes = new List<Type>();
	
	public T DeserializeObject<T>(string value)
	{
		// The cast throws InvalidCastException when the result is not a T.
		return (T) DeserializeObject(value, typeof(T));
	}

	public object DeserializeObject(string value, Type type)
	{
		// The text is encoded as UTF-16 little-endian bytes for the serializer to read.
		using (MemoryStream memoryStream = new MemoryStream(Encoding.Unicode.GetBytes(value)))
		{
			DataContractJsonSerializerSettings settings = new DataContractJsonSerializerSettings();
			// The K specifier accepts a trailing zone offset or Z.
			settings.DateTimeFormat = new DateTimeFormat("yyyy'-'MM'-'dd'T'HH':'mm':'ssK");
			settings.KnownTypes = KnownTypes;
			DataContractJsonSerializer serializerObj = new DataContractJsonSerializer(type, settings);
			object result = serializerObj.ReadObject(memoryStream);
			return result;
		}
	}

	public string SerializeObject(object value)
	{
		// A null value throws here, because GetType is called on it.
		DataContractJsonSerializer serializer = new DataContractJsonSerializer(value.GetType());
		MemoryStream memoryStream = new MemoryStream();
		serializer.WriteObject(memoryStream, value);
		// Rewinds the stream so the reader starts at the beginning of the written JSON.
		memoryStream.Position = 0;
		StreamReader streamReader = new StreamReader(memoryStream);
		string result = streamReader.ReadToEnd();
		streamReader.Close();
		memoryStream.Close();
		return result;
	}
}

/*
 * Implements IJsonParser with Unity's JsonUtility, which maps only serializable fields and handles
 * neither dictionaries nor polymorphic types.
 */
using System;

using UnityEngine;

namespace DalleMex.Libraries.Backend
{
	public class JsonParser : IJsonParser
	{
		public T DeserializeObject<T>(string value)
		{
			T obj = JsonUtility.FromJson<T>(value);
			return obj;
		}

		public object DeserializeObject(string value, Type type)
		{
			var obj = JsonUtility.FromJson(value, type);
			return obj;
		}

		public string SerializeObject(object value)
		{
			return JsonUtility.ToJson(value);
		}
	}
}

/*
 * Implements IJsonParser with Newtonsoft Json.NET. Serialization omits null members and writes
 * dates as year-month-day, a T, hour:minute:second and then the time zone offset. Deserialization
 * uses the default settings.
 */
using System;

using Newtonsoft.Json;

namespace DalleMex.Libraries.Backend
{
	public class JsonParserPolymorph : IJsonParser
	{
		public string SerializeObject(object value)
		{
			var settings = new JsonSerializerSettings
			{
				NullValueHandling = NullValueHandling.Ignore,
				DateFormatString = "yyyy'-'MM'-'dd'T'HH':'mm':'ssK"
			};
			return JsonConvert.SerializeObject(value, settings);
		}

		public T DeserializeObject<T>(string value)
		{
			return JsonConvert.DeserializeObject<T>(value);
		}

		public object DeserializeObject(string value, Type type)
		{
			return JsonConvert.DeserializeObject(value, type);
		}
	}
}

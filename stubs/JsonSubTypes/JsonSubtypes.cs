// Stand-in for the JsonSubTypes package, in the form the game's converters extend: a Newtonsoft
// converter that picks the concrete type of an object from the value of one of its properties.
// The served package has neither a settable _typeMappingPropertyName nor an overridable
// GetSubTypeCustomMapping.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonSubTypes
{
    public class JsonSubtypes : JsonConverter
    {
        protected string _typeMappingPropertyName;

        [ThreadStatic]
        private static bool _reading;

        public JsonSubtypes()
        {
        }

        /// <summary>Discriminator value to concrete type, for the base type being read.</summary>
        protected virtual Dictionary<object, Type> GetSubTypeCustomMapping(Type type)
        {
            return null;
        }

        public override bool CanWrite => false;

        public override bool CanRead => !_reading;

        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            JObject json = JObject.Load(reader);
            Type target = objectType;
            Dictionary<object, Type> mapping = GetSubTypeCustomMapping(objectType);
            JToken discriminator = _typeMappingPropertyName == null ? null : json.GetValue(_typeMappingPropertyName, StringComparison.OrdinalIgnoreCase);
            if (mapping != null && discriminator is JValue value && value.Value != null)
            {
                foreach (KeyValuePair<object, Type> pair in mapping)
                {
                    if (string.Equals(Convert.ToString(pair.Key), Convert.ToString(value.Value), StringComparison.Ordinal))
                    {
                        target = pair.Value;
                        break;
                    }
                }
            }
            bool wasReading = _reading;
            _reading = true;
            try
            {
                return json.ToObject(target, serializer);
            }
            finally
            {
                _reading = wasReading;
            }
        }
    }
}

/*
 * Parses the body of an initial-data response into typed envelopes and reports the outcome through
 * events. JsonSubtypes picks each envelope's concrete class from its Type property, using the
 * mapping registered through AddMap. That mapping is held statically by InitialDataConverter, so
 * every converter instance shares it.
 */
using System;
using System.Collections.Generic;
using JsonSubTypes;
using Newtonsoft.Json;

namespace DalleMex.Libraries.Backend
{
    public class DataParsedEventArgs : EventArgs
    {
        public InitialDataEnvelope[] Data;
    }
    
    public class DataParseFailedEventArgs : EventArgs
    {
        public string Message;
        public string ResponseData;
        public string Hash;
    }
    
    public class InitialDataConverter : JsonSubtypes
    {
        public InitialDataConverter()
        {
        }

        /// <summary>
        /// Used by the JsonConverter attribute on InitialDataEnvelope, which passes the name of the
        /// Type property as the discriminator.
        /// </summary>
        public InitialDataConverter(string typeMappingPropertyName)
        {
            _typeMappingPropertyName = typeMappingPropertyName;
        }

        /// <summary>
        /// Static so that converters created from the JsonConverter attribute can reach it. The
        /// dictionary passed by the latest SetMap call is the one every instance returns.
        /// </summary>
        private static Dictionary<object, Type> _map;
        public static void SetMap(Dictionary<object, Type> map)
        {
            _map = map;
        }

        /// <summary>
        /// Returns the same map whatever base type is asked for.
        /// </summary>
        protected override Dictionary<object, Type> GetSubTypeCustomMapping(Type type)
        {
            return _map;
        }
    }

    [JsonConverter(typeof(InitialDataConverter), nameof(Type))]
    public class InitialDataEnvelope
    {
        public virtual string Type { get; set; }
    }

    public class InitialDataParser
    {
        public event EventHandler<DataParsedEventArgs> InitialDataParsed;
        public event EventHandler<DataParseFailedEventArgs> InitialDataParseFailed;

        private readonly Dictionary<object, Type> _modelsMapping;
        private readonly IJsonParser _jsonParser;

        public InitialDataParser(IJsonParser jsonParser)
        {
            _modelsMapping = new Dictionary<object, Type>();
            _jsonParser = jsonParser;
        }

        /// <summary>
        /// Merges into this parser's dictionary, which throws ArgumentException on a key already
        /// added, then publishes that dictionary. Because it is passed by reference, later AddMap
        /// calls on this parser also change what the converter sees.
        /// </summary>
        public void AddMap(Dictionary<object, Type> modelsMapping)
        {
            foreach (KeyValuePair<object, Type> pair in modelsMapping)
            {
                _modelsMapping.Add(pair.Key, pair.Value);
            }
            InitialDataConverter.SetMap(_modelsMapping);
        }

        public void ParseData(string responseData)
        {
            LoadResponseData response = null;
            try
            {
                response = _jsonParser.DeserializeObject<LoadResponseData>(responseData);
            }
            catch (Exception exception)
            {
                // After a parse exception, response stays null, so neither branch below raises a
                // second event.
                InitialDataParseFailed?.Invoke(this, new DataParseFailedEventArgs { Message = "LoadDataParser - parse problem: " + exception.Message, ResponseData = responseData});
            }

            // A body that parses but reports Success false raises the failed event with the server's error.
            if (response != null && response.Success)
            {
                InitialDataParsed?.Invoke(this, new DataParsedEventArgs { Data = response.Data });
            }
            else if (response != null)
            {
                InitialDataParseFailed?.Invoke(this, new DataParseFailedEventArgs { Message = "LoadDataParser - response reported failure: " + response.Error?.Message, ResponseData = responseData, Hash = response.Error?.Hash});
            }
        }
        
        public void Dispose()
        {
            if (InitialDataParsed != null)
            {
                foreach (EventHandler<DataParsedEventArgs> e in InitialDataParsed.GetInvocationList())
                {
                    InitialDataParsed -= e;
                }
            }
        }
    }
}

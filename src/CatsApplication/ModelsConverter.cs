/*
 * JsonSubtypes converter for Newtonsoft.Json that takes its subtype lookup from one static map
 * shared by every instance. SetMap must run before any deserialization that relies on it, and
 * replacing the map changes all converters at once.
 */
using System;
using System.Collections.Generic;
using JsonSubTypes;
using Newtonsoft.Json;

namespace DalleMex.CatsApplication
{
    public class ModelsConverter : JsonSubtypes
    {
        #region Variable
        private static Dictionary<object, Type> _map;
        #endregion

        #region Public
        public ModelsConverter() { }

        public ModelsConverter(string typeMappingPropertyName)
        {
            _typeMappingPropertyName = typeMappingPropertyName;
        }

        public static void SetMap(Dictionary<object, Type> map)
        {
            _map = map;
        }

        /// <summary>
        /// The requested type is ignored; the same map answers for every type.
        /// </summary>
        protected override Dictionary<object, Type> GetSubTypeCustomMapping(Type type)
        {
            return _map;
        }
        #endregion
    }
}

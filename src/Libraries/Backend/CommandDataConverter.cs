/*
 * Polymorphic JSON converter for command envelopes that picks the concrete type from one static
 * map shared by every converter instance. The map set most recently through SetMap therefore
 * applies to all of them.
 */
using System;
using System.Collections.Generic;
using JsonSubTypes;

namespace DalleMex.Libraries.Backend
{
    public class CommandDataConverter : JsonSubtypes
    {
        private static Dictionary<object, Type> _map;

        public CommandDataConverter()
        {
        }

        public CommandDataConverter(string typeMappingPropertyName)
        {
            _typeMappingPropertyName = typeMappingPropertyName;
        }

        public static void SetMap(Dictionary<object, Type> map)
        {
            _map = map;
        }

        /// <summary>
        /// The same map is returned whatever base type is asked for.
        /// </summary>
        protected override Dictionary<object, Type> GetSubTypeCustomMapping(Type type)
        {
            return _map;
        }
    }
}

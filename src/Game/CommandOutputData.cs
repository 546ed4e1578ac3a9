/*
 * Base result for every command, carrying the events drained from the logger.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using DalleMex.Common;

namespace DalleMex.Game
{
    public class CommandOutputData : ICommandOutputData
    {
        /// <summary>
        /// When Events is null the property is left out of the serialized JSON.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<IEventLog> Events { get; set; }
    }
}

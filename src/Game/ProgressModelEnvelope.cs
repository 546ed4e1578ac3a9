/*
 * Base for saved progress envelopes: subclasses override Key, GetData and SetData to carry one
 * session data object under a fixed key.
 */
using System;
using Newtonsoft.Json;
using DalleMex.CatsApplication;
using DalleMex.Libraries.Backend;

namespace DalleMex.Game
{
    public class ProgressModelEnvelope : InitialDataEnvelope
    {
        public ProgressModelEnvelope()
        {
            // Key is virtual, so in a subclass this reads the overriding Key and sets Type to that
            // subclass's Id before the subclass constructor body runs.
            Type = Key;
        }

        /// <summary>
        /// Not written to JSON; on its own the base class returns null data and ignores SetData.
        /// </summary>
        [JsonIgnore]
        public virtual string Key { get; set; }

        public virtual ISessionData GetData()
        {
            return null;
        }

        public virtual void SetData(ISessionData sessionData)
        {
        }
    }
}

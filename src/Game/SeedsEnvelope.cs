/*
 * Defines the saved form of seed progress. SeedsEnvelope carries a SeedsSessionData under the key
 * "seeds", and that holds a list of SeedSessionData entries, each with a type name, a type id and
 * a seed value.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public class SeedsEnvelope : ProgressModelEnvelope
    {
        public const string Id = "seeds";
        public SeedsSessionData Data;
        
        public SeedsEnvelope()
        {
            Data = new SeedsSessionData();
        }
        
        /// <summary>
        /// Overrides only the getter, so setting Key through the base setter does not change the
        /// "seeds" this returns.
        /// </summary>
        public override string Key
        {
            get { return Id; }
        }

        public override ISessionData GetData()
        {
            return Data;
        }

        public override void SetData(ISessionData sessionData)
        {
            // Uses as, so data of another type sets Data to null instead of throwing.
            Data = sessionData as SeedsSessionData;
        }
    }
    
    [Serializable]
    public class SeedSessionData : ISessionData
    {
        /// <summary>
        /// Lowercase seed type name, as SeedModel writes it.
        /// </summary>
        public string Type;
        public int TypeId;
        public int Seed;
        
        public SeedSessionData()
        {
        }
    }

    [Serializable]
    public class SeedsSessionData : ISessionData
    {
        public List<SeedSessionData> Seeds;

        public SeedsSessionData()
        {
            Seeds = new List<SeedSessionData>();
        }
    }
}

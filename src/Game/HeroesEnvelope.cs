/*
 * Serializable envelope that stores all heroes session data under the key "hero_storage" and
 * exposes it through ProgressModelEnvelope.
 */
using System;
using DalleMex.CatsApplication;
using UnityEngine;

namespace DalleMex.Game
{
    [Serializable]
    public class HeroesEnvelope : ProgressModelEnvelope
    {
        public const string Id = "hero_storage";
        public HeroesSessionData Data;
        
        public HeroesEnvelope()
        {
            Data = new HeroesSessionData();
        }

        public override string Key => Id;

        public override ISessionData GetData()
        {
            return Data;
        }

        public override void SetData(ISessionData sessionData)
        {
            // The as-cast leaves Data null if another ISessionData type is passed.
            Data = sessionData as HeroesSessionData;
        }
    }
}

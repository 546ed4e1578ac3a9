/*
 * Wraps WeaponsSessionData under the key "weapon_storage" for the ProgressModelEnvelope contract.
 * It starts with an empty weapon list.
 */
using System;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public class WeaponsEnvelope : ProgressModelEnvelope
    {
        public const string Id = "weapon_storage";

        public override string Key => Id;
        
        public WeaponsSessionData Data;
        
        public WeaponsEnvelope()
        {
            Data = new WeaponsSessionData();
        }

        public override ISessionData GetData()
        {
            return Data;
        }

        /// <summary>
        /// The as cast leaves Data null for any other ISessionData type.
        /// </summary>
        public override void SetData(ISessionData sessionData)
        {
            Data = sessionData as WeaponsSessionData;
        }
    }
}

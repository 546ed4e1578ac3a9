/*
 * Packs the tower session data for saving under the key "tower". GetData hands out the held
 * TowerSessionData. SetData keeps what it is given only if it is a TowerSessionData; otherwise
 * Data becomes null.
 */
using System;
using DalleMex.Common;

using DalleMex.CatsApplication;
using SQLite4Unity3d;
using UnityEngine;

namespace DalleMex.Game
{
    [Serializable]
    public class TowerEnvelope : ProgressModelEnvelope
    {
        public const string Id = "tower";
        public TowerSessionData Data;
        
        public TowerEnvelope() 
        {
            Data = new TowerSessionData();
        }
        
        public override string Key { get { return Id; } }

        public override ISessionData GetData()
        {
            return Data;
        }
        
        public override void SetData(ISessionData sessionData)
        {
            Data = sessionData as TowerSessionData;
        }
    }
}

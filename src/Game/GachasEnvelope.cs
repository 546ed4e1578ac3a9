/*
 * Persistence wrapper stored under "gacha_storage" that carries GachasSessionData, together with
 * GachaSessionData, the per-gacha record that GachaModel reads and stamps.
 */
using System;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public class GachasEnvelope : ProgressModelEnvelope
    {
        public const string Id = "gacha_storage";

        public override string Key {
            get { return Id; }
        }

        public GachasSessionData Data;

        public GachasEnvelope()
        {
            Data = new GachasSessionData();
        }

        public override ISessionData GetData()
        {
            return Data;
        }

        public override void SetData(ISessionData sessionData)
        {
            // Uses as, so data of another type leaves Data null.
            Data = sessionData as GachasSessionData;
        }
    }

    /// <summary>
    /// One record per gacha, identified by DefId; FreeClaimedAt stays null until the first free
    /// draw, and GachaModel treats null as free now.
    /// </summary>
    [Serializable]
    public class GachaSessionData
    {
        public int DefId;
        public DateTime? FreeClaimedAt;
    }
}

/*
 * Serializable list of per-gacha session records matched by DefId. GetGacha searches the list in
 * order. When no record has the id, it creates one, appends it and returns it, so a lookup can
 * grow the list.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public class GachasSessionData : ISessionData
    {
        public List<GachaSessionData> Gachas;


        public GachasSessionData()
        {
            Gachas = new List<GachaSessionData>();
        }

        public GachaSessionData GetGacha(int gachaId)
        {
            foreach (var gacha in Gachas)
            {
                if (gacha.DefId == gachaId)
                    return gacha;
            }

            GachaSessionData newGacha = new GachaSessionData { DefId = gachaId };
            Gachas.Add(newGacha);
            return newGacha;
        }
    }
}

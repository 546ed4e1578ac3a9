/*
 * Holds one GachasSessionData for gacha state, replaces it on Load, returns it from ExportData and
 * forwards per-gacha lookups to it, which can add new records.
 */
using DalleMex.CatsApplication;
using DalleMex.Common;

namespace DalleMex.Game
{
    public class GachaSessionModel : ISessionModel
    {
        private GachasSessionData _sessionData;


        public GachaSessionModel()
        {
            _sessionData = new GachasSessionData();
        }

        public void Load(ISessionData sessionData)
        {
            _sessionData = sessionData as GachasSessionData;
        }

        public ISessionData ExportData()
        {
            return _sessionData;
        }


        public GachaSessionData GetGacha(int gachaId)
        {
            return _sessionData.GetGacha(gachaId);
        }
    }
}

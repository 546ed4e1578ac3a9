/*
 * Wraps the currency balances for saving and loading under the key "currency_storage". GetData
 * hands out the CurrenciesSessionData it holds, and SetData replaces it by casting the incoming
 * value, so any other ISessionData type throws InvalidCastException.
 */
using System;
using DalleMex.Game;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public class CurrenciesEnvelope : ProgressModelEnvelope
    {
        public const string Id = "currency_storage";

        public CurrenciesSessionData Data;

        public CurrenciesEnvelope()
        {
            Data = new CurrenciesSessionData();
        }

        public override string Key => Id;

        public override ISessionData GetData()
        {
            return Data;
        }
        
        public override void SetData(ISessionData sessionData)
        {
            Data = (CurrenciesSessionData) sessionData;
        }
    }
}

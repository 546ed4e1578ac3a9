/*
 * Keeps the player's balances as a list of DefId and Amount entries and answers reads and writes
 * on it, using a linear scan by DefId for each lookup. Load swaps in the given data object and
 * ExportData returns that same object, so changes made here are the ones exported. New entries
 * start at zero and are appended only by GetCurrencySessionData with withCreate and by AddAmount.
 */
using System;
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    public class CurrenciesSessionModel : ISessionModel
    {
        private CurrenciesSessionData _sessionData;

        public CurrenciesSessionModel()
        {
            _sessionData = new CurrenciesSessionData();
        }

        public void Load(ISessionData sessionData)
        {
            _sessionData = (CurrenciesSessionData)sessionData;
        }

        /// <summary>
        /// Returns the first entry with this id. When none exists, it returns null, or, with
        /// withCreate, appends a new entry with Amount 0 and returns that.
        /// </summary>
        public CurrencySessionData GetCurrencySessionData(int currencyId, bool withCreate = false)
        {
            for (int i = 0; i < _sessionData.Currencies.Count; i++)
            {
                var currencyItemData = _sessionData.Currencies[i];
                if (currencyItemData.DefId == currencyId)
                {
                    return currencyItemData;
                }
            }

            CurrencySessionData ret = null;
            if (withCreate)
            {
                ret = CreateItemDBData(currencyId);
            }

            return ret;
        }

        public ISessionData ExportData()
        {
            return _sessionData;
        }
        
        /// <summary>
        /// A currency with no entry reads as 0, the same as an entry with a zero balance.
        /// </summary>
        public long GetCurrencyAmount(GameCurrency currencyId)
        {
            for (int i = 0; i < _sessionData.Currencies.Count; i++)
            {
                var currencyItemData = _sessionData.Currencies[i];
                if (currencyItemData.DefId == (int)currencyId)
                {
                    return currencyItemData.Amount;
                }
            }

            return 0;
        }

        /// <summary>
        /// Changes only existing entries, so an id with no entry is not added. The loop does not
        /// stop at the first match, so every entry with that id gets the amount.
        /// </summary>
        public void SetCurrencyAmount(GameCurrency currencyId, long amount)
        {
            for (int i = 0; i < _sessionData.Currencies.Count; i++)
            {
                var currencyItemData = _sessionData.Currencies[i];
                if (currencyItemData.DefId == (int)currencyId)
                {
                    currencyItemData.Amount = amount;
                }
            }
        }
        
        private CurrencySessionData CreateItemDBData(int CurrencyId)
        {
            var currencyData = new CurrencySessionData { DefId = CurrencyId };
            _sessionData.Currencies.Add(currencyData);
            return currencyData;
        }

        /// <summary>
        /// Adds a signed amount, creating the entry first if it is missing. Example: with a balance
        /// of 50, adding -80 is refused and leaves 50, while adding -50 gives 0. For a missing id,
        /// the entry is created even when the change is refused.
        /// </summary>
        public void AddAmount(int currencyId, long amount)
        {
            int index = -1;
            for (int i = 0; i < _sessionData.Currencies.Count; i++)
            {
                var currencyItemData = _sessionData.Currencies[i];
                if (currencyItemData.DefId == currencyId)
                {
                    index = i;
                    break;
                }
            }

            if (index == -1)
            {
                CreateItemDBData(currencyId);
                index = _sessionData.Currencies.Count - 1;
            }

            // Refuses a subtraction larger than the balance and returns without any signal, so
            // this method never takes a balance below zero.
            if (amount < 0 && -amount > _sessionData.Currencies[index].Amount)
            {
                return;
            }

            var currencyModel = _sessionData.Currencies[index];
            currencyModel.Amount += amount;
            _sessionData.Currencies[index] = currencyModel;
        }

        public void AddAmount(GameCurrency currencyId, long amount)
        {
            AddAmount((int)currencyId, amount);
        }

        /// <summary>
        /// Removes all entries, so later reads return 0 or null until entries are created again.
        /// </summary>
        public void Reset()
        {
            _sessionData.Currencies.Clear();
        }
    }

    [Serializable]
    public class CurrenciesSessionData : ISessionData
	{
        public List<CurrencySessionData> Currencies;

        public CurrenciesSessionData()
        {
            Currencies = new List<CurrencySessionData>();
        }
	}

    [Serializable]
    public class CurrencySessionData
    {
        public int DefId;
        public long Amount;
    }
}

/*
 * Joins currency definitions with the player's stored balances into CurrencyData values, keeping
 * one per definition in PlayerCurrencies. The constructor registers an envelope type and a
 * CurrenciesSessionModel under the same key. LoadSessionData then pairs each definition with its
 * stored entry or a new zero entry. CurrencyAdd changes the balance in the session model,
 * refreshes the cached entry, writes a log event and triggers OnCurrencyChangedEvent. Cached
 * entries are matched to GameCurrency values by comparing the definition's text id with the enum
 * name.
 */
using DalleMex.FightCore;
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    public struct CurrencyData
    {
        /// <summary>
        /// Converts the text id to a GameCurrency number through FightUtils.ToEnum. A null or empty
        /// id gives 0 without that call.
        /// </summary>
        public int def_id => string.IsNullOrEmpty(DefId) ? 0 : (int)FightUtils.ToEnum<GameCurrency>(DefId);
        /// <summary>
        /// Copied from the session entry's DefId, so it equals the numeric currency id. 0 marks the
        /// default struct, so a currency whose numeric id is 0 would also count as empty.
        /// </summary>
        public int InstId;
        public string DefId;
        public CurrencyDefData Def;
        public CurrencySessionData Session;

        public bool IsEmpty()
        {
            return InstId == 0;
        }

        /// <summary>
        /// Equals, GetHashCode and both operators compare InstId only, so two values for the same
        /// currency are equal even when their Def or Session differ.
        /// </summary>
        public override bool Equals (object obj)
        {
            var items = (CurrencyData)obj;
            return InstId.Equals(items.InstId);
        }
        
        public override int GetHashCode()
        {
            return InstId;
        }
        
        public static bool operator == (CurrencyData h1, CurrencyData h2)
        {
            return h1.InstId == h2.InstId;
        }
        
        public static bool operator != (CurrencyData h1, CurrencyData h2)
        {
            return h1.InstId != h2.InstId;
        }

        public long GetAmount()
        {
            return Session != null ? Session.Amount : 0;
        }

        /// <summary>
        /// Parses DefId ignoring case, and Enum.Parse throws when DefId is null, empty or not a
        /// GameCurrency name.
        /// </summary>
        public GameCurrency CurrencyId()
        {
            return (GameCurrency)System.Enum.Parse(typeof(GameCurrency), DefId, true);
        }
    }

    public class CurrencyModel : GameModel, ICurrencyModel
    {
        private readonly CurrencyDefModel _currencyDefModel;
        private readonly CurrenciesSessionModel _currenciesSessionModel;
        
        public List<CurrencyData> PlayerCurrencies { get; }

        public CurrencyModel(GameContext gameContext) : base(gameContext)
        {
            _currencyDefModel = gameContext.DefinitionsModel.CurrencyDefModel;
            PlayerCurrencies = new List<CurrencyData>();

            _progressModelEnvelope = new CurrenciesEnvelope();
            gameContext.RegisterEnvelope(CurrenciesEnvelope.Id, typeof(CurrenciesEnvelope));

            _currenciesSessionModel = new CurrenciesSessionModel();
            gameContext.RegisterSessionModel(CurrenciesEnvelope.Id, _currenciesSessionModel);
        }

        public override void LoadSessionData()
        {
            RefreshCurrencies();
        }
        
        /// <summary>
        /// The session entry is fetched after AddAmount, which creates it if it is missing, so this
        /// lookup finds an entry. Example: an amount of 30 logs CurrencyAddedEventLog with 30. An
        /// amount of -30 logs CurrencyRemovedEventLog with 30. An amount of 0 also takes the
        /// removed branch, with 0, and the event reports Added false.
        /// </summary>
        public void CurrencyAdd(int currencyId, long amount)
        {
            _currenciesSessionModel.AddAmount(currencyId, amount);
            var currency = UpdateCurrencyData(_currenciesSessionModel.GetCurrencySessionData(currencyId));
            
            if (amount > 0)
            {
                SaveLogEvent(new CurrencyAddedEventLog { DefId = currencyId, Amount = amount });
            }
            else
            {
                SaveLogEvent(new CurrencyRemovedEventLog { DefId = currencyId, Amount = -amount });
            }
            
            EventAggregator.Trigger(new OnCurrencyChangedEvent {CurrencyData = currency, Added = amount > 0});
        }

        private void RefreshCurrencies()
        {
            List<CurrencyDefData> definitions = _currencyDefModel.GetDefinitions();
            if (definitions != null)
            {
                foreach (var def in definitions)
                {
                    PlayerCurrencies.Add(CreateCurrencyData(def));
                }
            }
        }

        /// <summary>
        /// Builds a detached CurrencyData with its own session object, so it never changes the
        /// stored balance. A missing definition logs only a warning; the lookup then returns null,
        /// and the def.id access below would throw.
        /// </summary>
        public CurrencyData CreateNewCurrencyData(int currencyId, long amount)
        {
            var def = _currencyDefModel.GetDefinition(currencyId, onlyWarnOnMiss: true);
            if (def == null)
            {
                Log.Warning("CurrencyModel: missing currency definition: [" + currencyId + "]");
            }
            var session = new CurrencySessionData {DefId = currencyId, Amount = amount};
            return CreateCurrencyData(def, session);
        }

        /// <summary>
        /// With no session given, it uses the stored entry for def.def_id and creates one at zero
        /// if needed. The result then shares that object with the session model and sees later
        /// balance changes.
        /// </summary>
        private CurrencyData CreateCurrencyData(CurrencyDefData def, CurrencySessionData session = null)
        {
            var data = new CurrencyData();
            data.DefId = def.id;
            data.Def = def;
            session = session ?? _currenciesSessionModel.GetCurrencySessionData(def.def_id, true);
            data.Session = session;
            data.InstId = session.DefId;
            return data;
        }

        public struct OnCurrencyChangedEvent : IEvent
        {
            public CurrencyData CurrencyData;
            public bool Added;
        }

        /// <summary>
        /// Finds the cached entry whose DefId equals the GameCurrency name of the numeric id.
        /// Because CurrencyData is a struct, the changed copy must be written back into the list.
        /// With no match, it logs a warning and returns an empty CurrencyData.
        /// </summary>
        private CurrencyData UpdateCurrencyData(CurrencySessionData sessionData)
        {
            for(int i = 0; i < PlayerCurrencies.Count; i++)
            {
                if (PlayerCurrencies[i].DefId == ((GameCurrency)sessionData.DefId).ToString())
                {
                    var currency = PlayerCurrencies[i];
				    currency.InstId = sessionData.DefId;
                    currency.Session = sessionData;
                    PlayerCurrencies[i] = currency;
				    return currency;
                }
            }

            Log.Warning($"Missing currency definition: {sessionData.DefId}");
            return new CurrencyData();
        }

        public string GetCurrencySpriteId(GameCurrency currencyId)
        {
            var data = GetCurrencyData(currencyId);
            if (!data.IsEmpty())
            {
                return data.Def.sprite;
            }

            return null;
        }

        public string GetCurrencyIconId(GameCurrency currencyId)
        {
            var data = GetCurrencyData(currencyId);
            if (!data.IsEmpty())
            {
                return data.Def.icon;
            }

            return null;
        }

        /// <summary>
        /// Matches by exact, case-sensitive name. An unknown currency gives the default value,
        /// whose IsEmpty is true, and the sprite and icon getters return null in that case.
        /// </summary>
        public CurrencyData GetCurrencyData(GameCurrency currencyId)
        {
            foreach (var item in PlayerCurrencies)
            {
                if (item.DefId == currencyId.ToString())
                {
                    return item;
                }
            }

            return new CurrencyData();
        }
        
        public long GetCurrencyAmount(GameCurrency gameCurrency)
        {
            return _currenciesSessionModel.GetCurrencyAmount(gameCurrency);
        }
        
        /// <summary>
        /// Clears only the stored balances; PlayerCurrencies keeps its entries.
        /// </summary>
        public void Reset()
        {
            _currenciesSessionModel.Reset();
        }
    }
}

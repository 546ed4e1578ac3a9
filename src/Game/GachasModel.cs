/*
 * Coordinates all gachas. LoadSessionData creates one GachaModel per Gacha enum value, looks up
 * its definition by the enum name, and keys the models by the enum's int value. Start then starts
 * each one, so LoadSessionData must have run first. The public methods forward to the matching
 * GachaModel. Once loading is done, Tick polls every model about once a second and raises
 * OnFreeGachaReadyEvent for each one whose free draw has just become available.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;

namespace DalleMex.Game
{
    public class GachasModel : GameModel, IGachasModel
    {
        GachaSessionModel _gachaSessionModel;
        DefinitionsModel _definitionsModel;
        Dictionary<int, GachaModel> _gachaModels;
        float _lastUpdate;
        /// <summary>
        /// Set by LoadSessionData; keeps Tick idle until the gacha models exist.
        /// </summary>
        private bool _started;

        public GachasModel(GameContext gameContext) : base(gameContext)
        {
            this._lastUpdate = 0;
            this._definitionsModel = gameContext.DefinitionsModel;
            _progressModelEnvelope = new GachasEnvelope();
            gameContext.RegisterEnvelope(GachasEnvelope.Id, typeof(GachasEnvelope));

            _gachaSessionModel = new GachaSessionModel();
            gameContext.RegisterSessionModel(GachasEnvelope.Id, _gachaSessionModel);
        }

        public override void Start()
        {
            base.Start();

            foreach (var gachaId in this._gachaModels)
            {
                gachaId.Value.Start();
            }
        }

        /// <summary>
        /// Rebuilds the dictionary on each call, and every model shares _gachaSessionModel for its
        /// stored record.
        /// </summary>
        public override void LoadSessionData()
        {
            _started = true;
            _gachaModels = new Dictionary<int, GachaModel>();

            foreach (Gacha gacha in Enum.GetValues(typeof(Gacha)))
            {
                _gachaModels.Add((int)gacha, new GachaModel(gacha, _definitionsModel.GachaDefModel.GetDefinition(gacha.ToString(), false), _gachaSessionModel, _definitionsModel, _gameContext.PriceModel, _gameContext));
            }
        }

        public double SecondsToFreeGacha(Gacha gachaId)
        {
            return _gachaModels[(int)gachaId].SecondsToFreeGacha();
        }

        /// <summary>
        /// The exact comparison with 0 works because SecondsToFreeGacha returns the literal 0
        /// whenever the free draw is available and a positive value otherwise.
        /// </summary>
        public bool CheckFreeGacha(Gacha gachaId)
        {
            return SecondsToFreeGacha(gachaId) == 0;
        }

        /// <summary>
        /// Stamps the claim before raising OnFreeGachaUsedEvent, so handlers already see the
        /// cooldown running.
        /// </summary>
        public void OnFreeGachaUsed(Gacha gachaId)
        {
            _gachaModels[(int)gachaId].OnFreeGachaUsed();
            EventAggregator.Trigger(new OnFreeGachaUsedEvent() { GachaId = gachaId });
        }

        public Price GetPriceForOneGacha(Gacha gachaId)
        {
            return _gachaModels[(int)gachaId].GetPriceForOneGacha();
        }

        public Price GetPriceForTenGacha(Gacha gachaId)
        {
            return _gachaModels[(int)gachaId].GetPriceForTenGacha();
        }

        public HeroDefData GetRandomHero(Gacha gachaId)
        {
            return _gachaModels[(int)gachaId].GetRandomHero();
        }

        public struct OnFreeGachaUsedEvent : IEvent
        {
            public Gacha GachaId;
        }

        public struct OnFreeGachaReadyEvent : IEvent
        {
            public Gacha GachaId;
        }

        public override void Tick()
        {
            if (!_started)
            {
                return;
            }
            
            // realtimeSinceStartup ignores time scale; a check runs once more than a second has
            // passed since the last one, so after a check at 10.0 the next runs after 11.0.
            if (UnityEngine.Time.realtimeSinceStartup - _lastUpdate > 1f)
            {
                _lastUpdate = UnityEngine.Time.realtimeSinceStartup;

                foreach (var gacha in _gachaModels)
                {
                    // OnUpdate is true only on the transition to available, so each cooldown end
                    // fires one event.
                    if (gacha.Value.OnUpdate())
                    {
                        EventAggregator.Trigger(new OnFreeGachaReadyEvent()
                        {
                            GachaId = (Gacha) gacha.Key
                        });
                    }
                }
            }
        }
    }
}

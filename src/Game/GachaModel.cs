/*
 * Handles one gacha: its free-draw cooldown, its hero draw and its prices. The constructor takes
 * the gacha's stored record from the shared GachaSessionModel once and keeps writing to that
 * object. Start must run before any draw, because it creates the random generator seeded with this
 * gacha's def_id. GachasModel polls OnUpdate to catch the moment the cooldown ends.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;
using UnityEngine;

namespace DalleMex.Game
{
    public class GachaModel
    {
        private readonly Gacha _gachaId;
        private readonly GachaDefData _definition;
        /// <summary>
        /// Record for this gacha's def_id, held for the model's lifetime; OnFreeGachaUsed writes
        /// the claim time here.
        /// </summary>
        private readonly GachaSessionData _gachaSessionData;
        private readonly GachaSessionModel _gachaSessionModel;
        /// <summary>
        /// Null until Start, and GetRandomHero needs it.
        /// </summary>
        private RandomGeneratorModel _randomGeneratorModel;

        private readonly DefinitionsModel _definitionsModel;
        private readonly PriceModel _priceModel;

        /// <summary>
        /// Value from the previous OnUpdate, starting at 0, used to spot the end of the cooldown.
        /// </summary>
        private double _secondsToFreeGacha;
        private readonly GameContext _gameContext;

        public GachaModel(Gacha gachaId, GachaDefData definition, GachaSessionModel gachaSessionModel,
            DefinitionsModel definitionsModel, PriceModel priceModel, GameContext gameContext)
        {
            _gachaId = gachaId;
            _definition = definition;
            _gachaSessionModel = gachaSessionModel;
            _definitionsModel = definitionsModel;
            _priceModel = priceModel;
            _gachaSessionData = _gachaSessionModel.GetGacha(definition.def_id);
            _gameContext = gameContext;

            _secondsToFreeGacha = 0;
        }

        public void Start()
        {
            _randomGeneratorModel = new RandomGeneratorModel(_gameContext.SeedModel, SeedType.Gacha, _definition.def_id);
        }

        /// <summary>
        /// A gacha never claimed is available now and returns 0. Otherwise the rest of the cooldown
        /// is returned: with free_cooldown 86400 and 3600 seconds elapsed it returns 82800. Once
        /// the full cooldown has passed it returns exactly 0, which GachasModel.CheckFreeGacha
        /// relies on.
        /// </summary>
        public double SecondsToFreeGacha()
        {
            DateTime? freeClaimedAt = _gachaSessionData.FreeClaimedAt;
            if (freeClaimedAt == null)
            {
                return 0;
            }

            DateTime now = _gameContext.BackendTime.GetTime();
            double elapsedTime = TimeUtils.SecondsElapsed(now, (DateTime) _gachaSessionData.FreeClaimedAt);
            if (elapsedTime >= _definition.free_cooldown)
            {
                return 0;
            }

            return _definition.free_cooldown - elapsedTime;
        }

        /// <summary>
        /// True only on the update where the wait goes from positive to zero: previous 5 and now 0
        /// returns true, previous 0 and now 0 returns false. The stored value starts at 0, so a
        /// gacha that is already free at the first update never reports true.
        /// </summary>
        public bool OnUpdate()
        {
            var lastSeconds = _secondsToFreeGacha;
            _secondsToFreeGacha = SecondsToFreeGacha();

            if (lastSeconds > 0 && _secondsToFreeGacha <= 0)
            {
                return true;
            }

            return false;
        }

        public void OnFreeGachaUsed()
        {
            // Stamps the claim with backend time, which restarts the cooldown for
            // SecondsToFreeGacha.
            _gachaSessionData.FreeClaimedAt = _gameContext.BackendTime.GetTime();
        }

        /// <summary>
        /// Two-step draw. First a star rank is chosen by chance weights, then a hero of that rank
        /// by hero weights. Heroes whose definition is missing are skipped. Returns null when the
        /// drawn rank has no heroes.
        /// </summary>
        public HeroDefData GetRandomHero()
        {
            // Rank rows are fetched by the gacha's enum name.
            List<GachaChanceDefData> gachaRankModels = _definitionsModel.GachaChancesDefModel.GetDefinitions(_gachaId.ToString());
            List<int> weights = new List<int>();

            foreach (GachaChanceDefData hrd in gachaRankModels)
            {
                weights.Add(hrd.chance);
            }

            int randomIndex = _randomGeneratorModel.RandomIndexByWeights(weights);
            // The drawn row's star count is the rank the hero must have.
            int rankId = gachaRankModels[randomIndex].stars;
            List<GachaHeroDefData> gachaHeroModels = _definitionsModel.GachaHeroesDefModel.GetDefinitions(_gachaId.ToString());
            List<HeroDefData> heroRankDefinitions = new List<HeroDefData>();

            // The weight list is reused for heroes; it and heroRankDefinitions are filled
            // together, so an index drawn from one selects from the other.
            weights.Clear();

            foreach (GachaHeroDefData ghd in gachaHeroModels)
            {
                HeroDefData hd = _definitionsModel.HeroDefModel.GetDefinition(ghd.hero_id, true);

                if (hd != null)
                {
                    if (hd.stars == rankId)
                    {
                        heroRankDefinitions.Add(hd);
                        weights.Add(ghd.weight);
                    }
                }
                else
                {
                    Log.Warning("Gacha model " + _gachaId + " : missing hero definition = " + ghd.hero_id);
                }
            }

            if (weights.Count == 0)
            {
                // Logs the error and returns null, as there is no hero to pick.
                Log.Error("Gacha model " + _gachaId + ", stars: " + rankId + " - ziadny kandidati!");
                return null;
            }
            randomIndex = _randomGeneratorModel.RandomIndexByWeights(weights);
            HeroDefData heroDefinitionData = heroRankDefinitions[randomIndex];
            return heroDefinitionData;
        }

        public Price GetPriceForOneGacha()
        {
            // The currency name from the definition is mapped to a price id, and the amount is
            // taken as it stands.
            int priceDefID = _priceModel.GetPriceDefId(PriceType.Currencies, _definition.price_id);
            Price price = new Price { Type = PriceType.Currencies, Id = priceDefID, Amount = _definition.price_amount };
            return price;
        }

        public Price GetPriceForTenGacha()
        {
            int priceDefID = _priceModel.GetPriceDefId(PriceType.Currencies, _definition.ten_price_id);
            Price price = new Price { Type = PriceType.Currencies, Id = priceDefID, Amount = _definition.ten_price_amount };
            return price;
        }
    }
}

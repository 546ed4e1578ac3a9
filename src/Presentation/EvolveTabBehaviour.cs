/*
 * Evolve tab for a hero. Draw either shows why evolving is unavailable or fills the evolve panel
 * from the definition for the next star count: stars, two material requirements, the price, the
 * new level cap and the stat bonus. Two SelectedEvolveHeroes sets hold the material picks. Set 1
 * holds duplicates with the same DefId and stars, and set 2 holds heroes at source_stars, filtered
 * by element when the definition requires it. The add buttons open HeroEvolveListBehaviour, whose
 * selection event replaces a set and calls Invalidate. OnEvolveClicked checks the counts and
 * price, queues the command and clears both sets.
 */
using System;
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.Game;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class EvolveTabBehaviour : HeroTabBehaviour
    {
        public StarsBehaviour Stars;
        public StarsBehaviour NextStars;
        public TextMeshProUGUI LevelCapText;
        public TextMeshProUGUI StatsIncreaseText;
        public TextMeshProUGUI InfoText;
        public PriceButtonElement EvolveButton;
        public GameObject EvolvePanel;
        public HeroIcon Hero1Icon;
        public HeroIcon Hero2Icon;
        public TextMeshProUGUI Hero1CountText;
        public TextMeshProUGUI Hero2CountText;

        /// <summary>
        /// Built in Draw only when the hero can evolve. RefreshCurrencies and OnEvolveClicked read
        /// it afterwards.
        /// </summary>
        private Price _evolvePrice;
        private SelectedEvolveHeroes selectedHeroes1;
        private SelectedEvolveHeroes selectedHeroes2;
        /// <summary>
        /// Definition for stars + 1, set in Draw. Invalidate and both add-button handlers need it
        /// to be set first.
        /// </summary>
        private HeroEvolvingData _evolveDefinition;

        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            EventAggregatorGame.Register<HeroModel.OnRecalculatedEvent>(OnHeroRecalculated);
            EventAggregator.Register<HeroEvolveListBehaviour.OnEvolveHeroesSelectedEvent>(OnEvolveHeroesSelected);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            EventAggregatorGame.Unregister<HeroModel.OnRecalculatedEvent>(OnHeroRecalculated);
            EventAggregator.Unregister<HeroEvolveListBehaviour.OnEvolveHeroesSelectedEvent>(OnEvolveHeroesSelected);
        }

        private void OnHeroRecalculated(HeroModel.OnRecalculatedEvent evt)
        {
            if (!_parent.IsActive) return;

            // Redraws only for the hero on show. Draw clears both selections, so a recalculation
            // drops the current picks.
            if (_heroData.InstId == evt.HeroData.InstId)
            {
                Draw(_heroData, false);
                RefreshCurrencies();
            }
        }

        public override void Draw(IHeroDataReadOnly heroData, bool readOnly)
        {
            _heroData = heroData;

            // Returns after storing the hero, so a null or fake hero leaves the widgets from the
            // previous draw unchanged.
            if (_heroData == null || _heroData.IsFake()) return;

            // Every draw starts with empty selections: the sets are created on the first draw and
            // cleared after that.
            if (selectedHeroes1 == null || selectedHeroes2 == null)
            {
                CreateSelectedHeroesLists();
            }
            else
            {
                selectedHeroes1.Clear();
                selectedHeroes2.Clear();
            }

            if (!_context.GameContext.HeroModelReadOnly.CanEvolve(_heroData.InstId))
            {
                // When evolving is blocked, the message tells a hero already at maximum level
                // apart from one below the level the next evolve needs.
                if (_heroData.GetLevel() == _context.GameContext.HeroModelReadOnly.MaxHeroLevel())
                {
                    InfoText.text = "Maximum level reached";
                }
                else
                {
                    int levelBeforeEvolve = _context.GameContext.HeroModelReadOnly.GetMaxLevelBeforeEvolve(_heroData.InstId);
                    InfoText.text = "Next Evolve unlocks at agent level " + levelBeforeEvolve;
                }
                InfoText.gameObject.SetActive(true);
                EvolvePanel.gameObject.SetActive(false);
            }
            else
            {
                InfoText.gameObject.SetActive(false);
                EvolvePanel.gameObject.SetActive(true);

                int stars = _heroData.GetStars();

                Stars.ShowStars(stars);
                // A 3-star hero previews 4 stars and uses the evolving definition for 4 stars.
                NextStars.ShowStars(stars + 1);

                _evolveDefinition = _context.GameContext.DefinitionsModel.HeroEvolvingDefModel.GetDefinitionByStars(stars + 1);

                Invalidate();

                Hero1Icon.SetHeroData(_heroData, Popup.None, false, false, false);

                // The second icon reuses this hero but shows the source star count and hides the
                // portrait. Its element slot shows only when same_element is set.
                Hero2Icon.SetHeroData(_heroData, Popup.None, false, false, false);
                Hero2Icon.Stars.ShowStars(_evolveDefinition.source_stars);
                Hero2Icon.Icon.gameObject.SetActive(false);
                Hero2Icon.ElementSlotImage.gameObject.SetActive(_evolveDefinition.same_element);

                // Converts the definition's currency_id into the price model's id, which
                // ShowCurrenciesFromPrice later casts to GameCurrency.
                var currencyId = _context.GameContext.PriceModelReadOnly.GetPriceDefId(PriceType.Currencies, _evolveDefinition.currency_id);
                _evolvePrice = new Price
                {
                    Type = PriceType.Currencies,
                    Id = currencyId,
                    Amount = _evolveDefinition.currency_amount
                };

                EvolveButton.DrawPrice(_evolvePrice);

                // The new level cap comes from the advancing definition for level + 1 at stars +
                // 1.
                HeroAdvancingData heroAdvancingDefData = _context.GameContext.DefinitionsModel.HeroAdvancingDefModel.GetDefinition(_heroData.GetLevel() + 1, true, stars + 1, false);
                LevelCapText.text = heroAdvancingDefData.max_level.ToString();

                float starCoef = _context.GameContext.DefinitionsModel.ConstantDefModel.Constants.star_coef;
                // star_coef is a multiplier shown as a percentage gain. For example, 1.5 gives
                // (1.5 - 1) * 100 = 50%.
                StatsIncreaseText.text = ((starCoef - 1f) * 100) + "%";
            }
        }

        private void CreateSelectedHeroesLists()
        {
            selectedHeroes1 = new SelectedEvolveHeroes();
            selectedHeroes2 = new SelectedEvolveHeroes();
        }

        public override void Show()
        {
            base.Show();

            RefreshCurrencies();
        }

        private void RefreshCurrencies()
        {
            // Does nothing unless both this tab and its parent are active, so a hidden tab doesn't
            // reopen the currencies panel.
            if (!IsActive || !_parent.IsActive) return;

            if (_heroData != null && !_heroData.IsFake())
            {
                // Shows the evolve currency only when evolving is possible. Otherwise it opens the
                // panel with no currencies.
                if (GameContext.HeroModelReadOnly.CanEvolve(_heroData.InstId))
                {
                    List<Price> priceList = new List<Price>();

                    priceList.Add(_evolvePrice);

                    ShowCurrenciesFromPrice(priceList);
                }
                else
                {
                    ShowCurrenciesFromPrice(new List<Price>());
                }
            }
        }

        private void Invalidate()
        {
            // Set 2 counts against amount and set 1 against duplicates, for example 3/3 and 1/2.
            // The button is enabled only when both counts match exactly.
            Hero2CountText.text = selectedHeroes2.NumberOfSelected + "/" + _evolveDefinition.amount;
            Hero1CountText.text = selectedHeroes1.NumberOfSelected + "/" + _evolveDefinition.duplicates;

            if (selectedHeroes1.NumberOfSelected == _evolveDefinition.duplicates && selectedHeroes2.NumberOfSelected == _evolveDefinition.amount) EvolveButton.interactable = true;
            else EvolveButton.interactable = false;
        }

        public void OnEvolveClicked()
        {
            // Repeats the count check from Invalidate and adds the price check. Incomplete picks
            // do nothing, and a shortfall shows a red message.
            if (GameContext.HeroModelReadOnly.CanEvolve(_heroData.InstId))
            {
                if (selectedHeroes1.NumberOfSelected == _evolveDefinition.duplicates && selectedHeroes2.NumberOfSelected == _evolveDefinition.amount)
                {
                    if (GameContext.PriceModelReadOnly.CheckAmount(_evolvePrice))
                    {
                        var commandInput = new EvolveHeroCommandInputData
                        {
                            HeroInstId = _heroData.InstId,
                            DuplicateInstIds = selectedHeroes1.GetList(),
                            SourceInstIds = selectedHeroes2.GetList()
                        };

                        AddCommand(commandInput, false);

                        selectedHeroes1.Clear();
                        selectedHeroes2.Clear();

                        Draw(_heroData, false);
                    }
                    else
                    {
                        EvolveButton.ShowNegativeResponse(Color.red, "Not enough resources...");
                    }
                }
            }
        }

        private void OnEvolveHeroesSelected(HeroEvolveListBehaviour.OnEvolveHeroesSelectedEvent evt)
        {
            // The event replaces the whole set with the object the list popup sends back, chosen
            // by IsSameHeroes.
            if (evt.IsSameHeroes)
            {
                selectedHeroes1 = evt.SelectedHeroes;
            }
            else
            {
                selectedHeroes2 = evt.SelectedHeroes;
            }

            Invalidate();
        }

        public void OnHero1AddClicked()
        {
            List<IHeroDataReadOnly> heroData = new List<IHeroDataReadOnly>();

            foreach (IHeroDataReadOnly hero in _context.GameContext.HeroModelReadOnly.PlayerHeroesReadOnly)
            {
                // Duplicate candidates must be a different hero with the same DefId and star count
                // that isn't already picked for set 2, so one hero can't fill both requirements.
                if (hero.InstId != _heroData.InstId && !selectedHeroes2.IsHeroSelected(hero.InstId) && _heroData.DefId == hero.DefId && _heroData.GetStars() == hero.GetStars())
                {
                    heroData.Add(hero);
                }
            }

            Context.PopupModel.OpenPopup<HeroEvolveListBehaviour.OpenProperties>(Popup.HeroEvolveList, new HeroEvolveListBehaviour.OpenProperties { IsSameHeroes = true, Heroes = heroData, SelectedHeroes = selectedHeroes1, MaxAmount = _evolveDefinition.duplicates });
        }

        public void OnHero2AddClicked()
        {
            List<IHeroDataReadOnly> heroData = new List<IHeroDataReadOnly>();

            foreach (IHeroDataReadOnly hero in _context.GameContext.HeroModelReadOnly.PlayerHeroesReadOnly)
            {
                // Source candidates need the definition's source_stars and, when same_element is
                // set, the same element as this hero. Heroes already in set 1 are excluded.
                if (hero.InstId != _heroData.InstId && !selectedHeroes1.IsHeroSelected(hero.InstId) && _evolveDefinition.source_stars ==  hero.GetStars())
                {
                    if (!_evolveDefinition.same_element || hero.GetElement() == _heroData.GetElement())
                    {
                        heroData.Add(hero);
                    }
                }
            }

            Context.PopupModel.OpenPopup<HeroEvolveListBehaviour.OpenProperties>(Popup.HeroEvolveList, new HeroEvolveListBehaviour.OpenProperties { IsSameHeroes = false, Heroes = heroData, SelectedHeroes = selectedHeroes2, MaxAmount = _evolveDefinition.amount });
        }
    }
}

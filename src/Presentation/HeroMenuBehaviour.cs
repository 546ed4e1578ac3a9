/*
 * Popup menu for one hero of a squad. It shows the hero's icon, name and skills, with each skill's
 * locked state, and one of three states: a level-up price, an advance price, or a maximum-level
 * message. It also opens a currencies panel for the currencies in that same price. Activation
 * stores the hero and the squad. While the menu is registered it listens for hero recalculation
 * events and redraws skills, upgrade panel and currencies when the event concerns the shown hero.
 * The buttons queue a level-up command, open the advance popup, open the detail popup with the
 * squad's heroes, or trigger a removal event. Closing clears the stored hero and squad.
 */
using DalleMex.FightCore;
using DalleMex.Game;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;


namespace DalleMex.Presentation
{
    public class HeroMenuBehaviour : PopupBehaviour<HeroMenuBehaviour.OpenProperties>
    {
        private IHeroDataReadOnly _heroData;
        private Squad _squad;

        public HeroIcon HeroIcon;
        public GameObject UpgradePanel;
        public TextMeshProUGUI HeroNameText;
        public SkillRowBehaviour[] HeroSkills;
        public PriceListWidget Price;

        public TextButtonElement UpgradeButton;
        public TextButtonElement AdvanceButton;
        public TextMeshProUGUI MaximumLevelReachedText;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            PopupId = Popup.HeroMenu;
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            // A level-up applied by a queued command reaches this menu through this event, which
            // is how the menu redraws while it stays open.
            EventAggregatorGame.Register<HeroModel.OnRecalculatedEvent>(OnRecalculated);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregatorGame.Unregister<HeroModel.OnRecalculatedEvent>(OnRecalculated);
        }

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);
            _heroData = properties.HeroData;
            _squad = properties.Squad;

            HeroIcon.SetHeroData(_heroData, Popup.None);

            HeroNameText.text = _heroData.GetName();

            DrawSkillsPanel();
            DrawUpgradePanel();
            RefreshCurrencies();
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Picks the price in the same order as DrawUpgradePanel: level-up first, then advance, and
        /// otherwise an empty list, so the panel still opens with no currencies. Nothing happens
        /// for a null hero (after closing) or a fake hero.
        /// </summary>
        private void RefreshCurrencies()
        {
            if (_heroData != null)
            {
                if (!_heroData.IsFake())
                {

                    if (GameContext.HeroModelReadOnly.CanlevelUp(_heroData.InstId))
                    {
                        ShowCurrenciesFromPrice(GameContext.HeroModelReadOnly.GetLevelUpPrice(_heroData.GetLevel()));
                    }
                    else if (GameContext.HeroModelReadOnly.CanAdvance(_heroData.InstId))
                    {
                        ShowCurrenciesFromPrice(GameContext.HeroModelReadOnly.GetAdvancePrice(_heroData.InstId));
                    }
                    else
                    {
                        ShowCurrenciesFromPrice(new List<Price>());
                    }
                }
            }
        }

        /// <summary>
        /// Only entries of type Currencies are kept, and their Id is cast to GameCurrency. A price
        /// made only of other types opens the panel with an empty currency list.
        /// </summary>
        private void ShowCurrenciesFromPrice(List<Price> priceList)
        {
            List<GameCurrency> currencies = new List<GameCurrency>();
            foreach (Price price in priceList)
            {
                if (price.Type == PriceType.Currencies)
                {
                    currencies.Add((GameCurrency)price.Id);
                }
            }
            Context.PanelModel.OpenPanel<CurrenciesPanel.CurrenciesPanelProperties>(Panel.CurrenciesUI, new CurrenciesPanel.CurrenciesPanelProperties()
            {
                Currencies = currencies,
                Behaviour = this,
                ChildAlignment = TextAnchor.UpperCenter
            });
        }

        private void RevertCurrencies()
        {
            // The event carries this behaviour, the same reference given to the currencies panel
            // as Behaviour when it was opened.
            EventAggregator.Trigger(new CurrenciesPanel.OnRevertCurrenciesEvent()
            {
                Behaviour = this,
            });
        }

        private void OnRecalculated(HeroModel.OnRecalculatedEvent evt)
        {
            // Events keep arriving after the menu is closed or while it shows another hero. The
            // active check, the null check and the instance id match keep those events from
            // redrawing it.
            if (gameObject.activeSelf && _heroData != null && evt.HeroData.InstId == _heroData.InstId)
            {
                DrawSkillsPanel();
                DrawUpgradePanel();
                RefreshCurrencies();
            }
        }

        private void DrawUpgradePanel()
        {
            // Every optional element is hidden first and the panel is shown, so after the branch
            // exactly one state is visible, whichever state the menu showed before.
            MaximumLevelReachedText.gameObject.SetActive(false);
            AdvanceButton.gameObject.SetActive(false);
            UpgradeButton.gameObject.SetActive(false);
            UpgradePanel.gameObject.SetActive(true);

            // Level-up has priority: the advance button only appears when CanlevelUp is false and
            // CanAdvance is true.
            if (GameContext.HeroModelReadOnly.CanlevelUp(_heroData.InstId))
            {
                UpgradeButton.gameObject.SetActive(true);
                List<Price> upPrice = GameContext.HeroModelReadOnly.GetLevelUpPrice(_heroData.GetLevel());
                Price.DrawPrice(upPrice);
            }
            else if (GameContext.HeroModelReadOnly.CanAdvance(_heroData.InstId))
            {
                AdvanceButton.gameObject.SetActive(true);
                List<Price> advPrice = GameContext.HeroModelReadOnly.GetAdvancePrice(_heroData.InstId);
                Price.DrawPrice(advPrice);
            }
            else
            {
                // Neither action is possible, so the price panel is hidden and only the
                // maximum-level text remains.
                UpgradePanel.gameObject.SetActive(false);
                MaximumLevelReachedText.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Skill rows are filled by position: row i gets skill i. Rows beyond the skill count are
        /// hidden, and skills beyond the row count are not shown. With 4 rows and 2 skills, rows 0
        /// and 1 are filled and rows 2 and 3 are hidden.
        /// </summary>
        private void DrawSkillsPanel()
        {
            int counter = 0;
            foreach (var skill in HeroSkills)
            {
                if (counter < _heroData.Skills.Count)
                {
                    SkillDefData skillData = _heroData.Skills[counter];
                    // A skill is locked while the hero's level is below its level_required; a
                    // level 9 hero has a skill requiring level 10 locked, and at level 10 it is
                    // unlocked.
                    bool lockedSkill = _heroData.GetLevel() < skillData.level_required;
                    skill.SetSkillData(skillData, false, lockedSkill, AssetModel);
                }
                else
                {
                    skill.Hide();
                }

                counter++;
            }
        }

        public override void OnCloseButtonClicked()
        {
            base.OnCloseButtonClicked();
            // The fields are cleared after the base close, so later recalculation events fail the
            // null check in OnRecalculated.
            _squad = null;
            _heroData = null;
        }

        public void OnRemoveClicked()
        {
            // The removal itself is left to whoever handles this event. The hero is captured in
            // the event before OnCloseButtonClicked sets _heroData to null.
            EventAggregator.Trigger(new SquadSelectionBehaviour.HeroRemoveRequestedSquad()
            {
                HeroData = _heroData,
            });
            OnCloseButtonClicked();
        }

        public void OnDetailClicked()
        {
            // This needs the squad given on activation. Its hero list is passed to the detail
            // popup as the sorted list, and the menu closes afterwards.
            List<IHeroDataReadOnly> sortedList = _squad.GetHeroesList();
            Context.PopupModel.OpenPopup<HeroDetailBehaviour.OpenProperties>(Popup.HeroDetail, new HeroDetailBehaviour.OpenProperties()
            {
                State = HeroDetailBehaviour.State.FromSquad,
                HeroData = _heroData,
                SortedHeroes = sortedList,
                ReadOnly = false,
            });
            OnCloseButtonClicked();
        }

        public void OnUpgradeClicked()
        {
            // The price is keyed by the hero's current level. Unlike advancing, a successful
            // upgrade leaves the menu open, and its redraw comes through OnRecalculated.
            List<Price> price = GameContext.HeroModelReadOnly.GetLevelUpPrice(_heroData.GetLevel());
            if (GameContext.PriceModelReadOnly.CheckAmount(price))
            {
                AddCommand(new LevelUpHeroCommandInputData()
                {
                    HeroInstId = _heroData.InstId,
                }, false);
            }
            else
            {
                UpgradeButton.ShowNegativeResponse(Color.red, "Not enough resources...");
            }
        }

        public void OnAdvanceClicked()
        {
            // The advance popup opens on the same hero and this menu is not closed.
            Context.PopupModel.OpenPopup<HeroAdvanceBehaviour.OpenProperties>(Popup.HeroAdvance, new HeroAdvanceBehaviour.OpenProperties()
            {
                HeroData = _heroData,
            });
        }

        public class OpenProperties : PopupProperties
        {
            public IHeroDataReadOnly HeroData;
            public Squad Squad;
        }
    }
}

/*
 * Popup that lists summoned heroes in a recycling scroll view and offers another ten-summon of the
 * same type. Ten-summon prices for basic, golden and friendship summons are cached when the
 * context is ready. Activation shows the price and currency for that type, or hides both for shard
 * summons, then fills the scroll panel; its cells are drawn through the scroll model's update
 * event. Clicking summon with enough currency closes the popup and, once deactivation completes,
 * publishes the ten-summon event after a short delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;
using DalleMex.Common;
using DalleMex.Game;
using TMPro;

namespace DalleMex.Presentation
{
    public class SummaryBehaviour : PopupBehaviour<SummaryBehaviour.OpenProperties>
    {
        /// <summary>
        /// Tooltips for hero icons are opened one level above this depth.
        /// </summary>
        const int SUMMARY_CAMERA_DEPTH = 42;
        public class OpenProperties : PopupProperties
        {
            public List<IHeroDataReadOnly> Heroes;
            public SummonType SummonType;
            public Popup ParentPopup;
        }
        public LoopScrollRect ScrollView;
        public HeroScrollModel HeroScrollModel;
        public PriceButtonElement SummonButton;
        private ScrollPanel<IHeroDataReadOnly> _scrollPanel;
        /// <summary>
        /// Has no Shard entry; for Shard, activation hides the summon button and skips the currency
        /// bar, so their lookups are not made.
        /// </summary>
        private Dictionary<SummonType, Price> _summonPrice;
        private SummonType _currentSummonType;
        private Popup _parentPopup;
        private bool _onSummonClicked;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            PopupId = Popup.SummaryHeroes;

            _summonPrice = new Dictionary<SummonType, Price>();
            _summonPrice.Add(SummonType.Basic, GameContext.GachasModelReadOnly.GetPriceForTenGacha(Gacha.BasicSummon));
            _summonPrice.Add(SummonType.Golden, GameContext.GachasModelReadOnly.GetPriceForTenGacha(Gacha.GoldenSummon));
            _summonPrice.Add(SummonType.Friendship, GameContext.GachasModelReadOnly.GetPriceForTenGacha(Gacha.FriendSummon));

            _scrollPanel = new ScrollPanel<IHeroDataReadOnly>(false, true);
            _scrollPanel.ScrollView = ScrollView;
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventAggregator.Register<HeroIcon.OnClickedEvent>(OnHeroIconClicked);
            HeroScrollModel.UpdateCellEvent += OnUpdateCellEvent;
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregator.Unregister<HeroIcon.OnClickedEvent>(OnHeroIconClicked);
            HeroScrollModel.UpdateCellEvent -= OnUpdateCellEvent;
        }

        private void OnUpdateCellEvent(Transform cell, int index)
        {
            var icon = cell.GetComponent<HeroIcon>();
            // The index comes from the scroll view's recycling, so cells are bound on demand
            // rather than all at once.
            var data = _scrollPanel.GetDataAtIndex(index);
            icon.SetHeroData(data, _parentPopup, false, false, false);
        }

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);
            _currentSummonType = properties.SummonType;
            if (_currentSummonType == SummonType.Shard)
            {
                SummonButton.Hide();
            }
            else
            {
                SummonButton.Show();
                SummonButton.DrawPrice(_summonPrice[_currentSummonType]);
            }
            _parentPopup = properties.ParentPopup;
            // Order matters for the panel: the data is set, cells are refilled from index 0, then
            // the parent-activation hook runs; the completion hook follows in OnActivateCompleted.
            _scrollPanel.SetCustomData(properties.Heroes);
            _scrollPanel.RefillCells(0);
            _scrollPanel.OnActivateParent();

			if (_currentSummonType != SummonType.Shard)
			{
				var currencies = new List<GameCurrency>();
				// The price id is cast to a currency so the currency bar shows what the summon
				// costs.
				currencies.Add((GameCurrency)_summonPrice[_currentSummonType].Id);
				ShowCurrencies(currencies, TextAnchor.UpperCenter, 0, 0);
			}
        }

        protected override void OnActivateCompleted()
        {
            base.OnActivateCompleted();

            _scrollPanel.OnActivateParentCompleted();
        }

        protected override void OnDeactivateCompleted()
        {
            // The panel is only created in OnGameContextReady, hence the null check.
            if (_scrollPanel != null)
                _scrollPanel.OnDeactivateParent();

            base.OnDeactivateCompleted();

            if (_onSummonClicked)
            {
                _onSummonClicked = false;
                // The event is deferred 0.1 s after the popup has fully closed, and the flag is
                // reset so a later close does not repeat it.
                DelayedCall.To(() => EventAggregator.Trigger(new OnTenSummonClickedEvent{SummonType = _currentSummonType}), 0.1f);
            }
        }

        public struct OnTenSummonClickedEvent : IEvent
        {
            public SummonType SummonType;
        }

        public struct UnlockSummonEvent : IEvent
        {
            public SummonType SummonType;
        }

        private void OnHeroIconClicked(HeroIcon.OnClickedEvent evt)
        {
            if (IsActive)
            {
                // Example: the tooltip opens at depth 43, one above the summary camera constant of
                // 42.
                PresentationContext.Tooltips.ShowTooltip(new Reward()
                {
                    Type = RewardType.Heroes.ToString(),
                    TypeId = evt.HeroData.def_id,
                    Amount = 1
                }, SUMMARY_CAMERA_DEPTH + 1);
            }
        }

        public void OnSummonClicked()
        {
            var enoughMoney = GameContext.PriceModelReadOnly.CheckAmount(_summonPrice[_currentSummonType]);
            if (enoughMoney)
            {
                // UnlockSummonEvent is raised before closing; the ten-summon event follows only
                // after deactivation completes.
                EventAggregator.Trigger(new UnlockSummonEvent() { SummonType = _currentSummonType });
                _onSummonClicked = true;
                OnCloseButtonClicked();
            }
            else
            {
                // Without enough currency the button flashes red, and a currency-added event names
                // the currency that is short.
                SummonButton.ShowNegativeResponse(Color.red, null);
                EventAggregator.Trigger(new CurrencyBehaviour.CurrencyAddedEvent() { Currency = (GameCurrency)_summonPrice[_currentSummonType].Id });
            }
        }
    }
}

/*
 * Drives the campaign-reset ("time machine") popup, which opens on a show-request event and is
 * refreshed by a refresh event. On activation it draws the double-reset price and the reward
 * panels, then InvalidateButtons chooses which buttons show from the free-reset cooldown, the
 * current stage and the Boss Fur amount. While active, the popup is registered as tickable, and
 * Tick polls the cooldown about once per real-time second, re-running InvalidateButtons when it
 * reaches zero. Confirming raises OnResetCampaignConfirmedEvent, opens the reset animation popup
 * and closes this one. A rewarded ad can skip the cooldown.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Presentation;

namespace DalleMex.Presentation
{
	public partial class ResetCampaignBehaviour : LoopBehaviour<PopupProperties>, ITickable
	{
		/// <summary>
		/// Raised on confirmation; IsDouble is true only from the paid double-reset button.
		/// </summary>
		public struct OnResetCampaignConfirmedEvent : IEvent
		{
			public bool IsDouble;
		}

		public CurrencyBehaviour RewardPanel;
		public CurrencyBehaviour PrestigePanel;
		
		public TextMeshProUGUI FreeText;

		public GameObject CooldownPanel;
		
		public TextMeshProUGUI TitleText;
		public TextMeshProUGUI WarningText;
		
		public TextButtonElement ResetButton;
		public PriceButtonElement DoubleButton;
		public TextButtonElement AdButton;

		/// <summary>
		/// Seconds left until a free reset, refreshed on each InvalidateButtons and on throttled
		/// ticks; zero or less means no cooldown.
		/// </summary>
		private double _secondsToFreeReset;
		/// <summary>
		/// Real-time stamp of the last throttled tick refresh; it starts at zero, so the first tick
		/// after startup refreshes at once.
		/// </summary>
		private float _lastUpdate;

		

		public ResetCampaignBehaviour()
		{
		}

		public override void OnGameContextReady()
		{
			base.OnGameContextReady();
			CoreLoop = CoreLoop.ResetCampaign;
		}

        protected override void RegisterEvents()
		{
			base.RegisterEvents();
            EventAggregator.Register<OnResetCampaignShowRequestedEvent>(OnResetCampaignShowRequested);
            EventAggregator.Register<OnRefreshResetEvent>(OnRefreshReset);
		}

		protected override void UnregisterEvents()
		{
			base.UnregisterEvents();
            EventAggregator.Unregister<OnResetCampaignShowRequestedEvent>(OnResetCampaignShowRequested);
            EventAggregator.Unregister<OnRefreshResetEvent>(OnRefreshReset);
		}

		private void OnResetCampaignShowRequested(OnResetCampaignShowRequestedEvent evt)
		{
			ActivateView(null);
		}

		protected override void OnActivateStarted(PopupProperties properties)
		{
			base.OnActivateStarted(properties);

        var priceAmount = GameContext.CampaignModelReadOnly.GetDoubleResetPrice();
        DoubleButton.DrawPrice(priceAmount);

        GameContext.CurrencyModelReadOnly.GetCurrencyData(GameCurrency.RawPrestige);
			PrestigePanel.SetCurrencyData(GameContext.CurrencyModelReadOnly.GetCurrencyData(GameCurrency.RawPrestige));

			// The reward is shown as a Gem amount built from the campaign's non-double reset
			// reward.
			var rewardData = GameContext.CampaignModelReadOnly.GetResetReward(false);
			CurrencyData currencyData = GameContext.CurrencyModelReadOnly.CreateNewCurrencyData((int)GameCurrency.Gem, rewardData.Amount);
			RewardPanel.SetCurrencyData(currencyData);

			InvalidateButtons();

			// Paired with RemoveTickableBehaviour in OnDeactivateStarted, so Tick runs only while
			// the popup is active.
			PresentationContext.AddTickableBehaviour(this);

			var currencies = new List<Price>();
			// The currency bar shows the currency used to pay the double-reset price.
			currencies.Add(new Price() { Id = priceAmount.GetId(), Type = PriceType.Currencies });
			
			// income from this and all next resets
			currencies.Add(new Price() { Id = (int)GameCurrency.Gem, Type = PriceType.Currencies });

			ShowCurrenciesFromPrice(currencies);

			// Opening the popup hides the city's reset notification.
			EventAggregator.Trigger(typeof(CityNotificationsBehaviour.HideResetNotificationEvent));
		}

		protected override void OnDeactivateStarted()
		{
			base.OnDeactivateStarted();
			PresentationContext.RemoveTickableBehaviour(this);
		}

		protected override void Localize()
		{
			base.Localize();

			TitleText.text = "Time Machine";
			WarningText.text = "Warning, Chief, you'll travel back in time , and reset to Stage 1.";
			ResetButton.SetText("Go!");
			DoubleButton.SetText("Get 2x Felinium");
		}

		/// <summary>
		/// The branches run in a fixed order: the cooldown branch sets visibility first, then the
		/// stage and Boss Fur checks can override it, and SetCanReset last decides interactability
		/// for all three buttons. For example, with min_stage_to_reset 5 and CurrentStage 3, the
		/// reset button is shown locked and the double and ad buttons are hidden, whatever the
		/// cooldown is.
		/// </summary>
		private void InvalidateButtons()
		{
			AdButton.Show();
			
			_secondsToFreeReset = GameContext.CampaignModelReadOnly.SecondsToFreeReset();
			if (_secondsToFreeReset <= 0.0d)
			{
				ResetButton.Show();
				DoubleButton.gameObject.SetActive(true);
				AdButton.gameObject.SetActive(false);
				CooldownPanel.gameObject.SetActive(false);
			}
			else
			{
				ResetButton.Hide();
				DoubleButton.gameObject.SetActive(false);
				AdButton.gameObject.SetActive(true);
                InvalidateTime();
			}

			var numCoins = GameContext.CurrencyModelReadOnly.GetCurrencyAmount(GameCurrency.RawPrestige);
			float minStage = GameContext.DefinitionsModel.ConstantDefModel.Constants.min_stage_to_reset;

			// The stage check comes before the Boss Fur check, so a player below the minimum stage
			// sees the stage message even when they have no Boss Fur.
			if (GameContext.CampaignModelReadOnly.CurrentStage < minStage)
			{
				WarningText.text = "You need to reach Stage " + minStage + " to time travel.";
                ResetButton.Show();
                ResetButton.Lock("You need to reach Stage " + minStage);
				DoubleButton.Hide();
				AdButton.Hide();
			}
			else if (numCoins == 0)
			{
				WarningText.text = "You need Boss Fur to fuel time travel. Fight Boss to get it!";
                ResetButton.Show();
                ResetButton.Lock("Not enough Boss Fur");
				DoubleButton.Hide();
				AdButton.Hide();
			}
			else
			{
				ResetButton.Unlock();
				DoubleButton.Show();
				WarningText.text = "Warning, Chief, you'll travel back in time , and reset to Stage 1.";
			}

			if (GameContext.CampaignModelReadOnly.CanReset())
			{
				SetCanReset(true);
			}
			else
			{
				SetCanReset(false);
			}
			
		}

		/// <summary>
		/// Shows the cooldown panel only while time remains and some Boss Fur is held. The seconds
		/// are truncated to int for formatting; for example, 59.9 is shown as 59.
		/// </summary>
		private void InvalidateTime()
		{
			var numCoins = GameContext.CurrencyModelReadOnly.GetCurrencyAmount(GameCurrency.RawPrestige);
			if (_secondsToFreeReset == 0d || numCoins == 0)
			{
				CooldownPanel.gameObject.SetActive(false);
			}
			else
			{
				CooldownPanel.gameObject.SetActive(true);
				FreeText.text = "Free in " + TimeUtils.FormatRemainingTime((int)_secondsToFreeReset);
			}
		}

		private void OnRefreshReset(OnRefreshResetEvent evt)
		{
			SetCanReset(evt.ResetIsReady);
		}

        private void SetCanReset(bool value)
        {
            ResetButton.interactable = value;
            DoubleButton.interactable = value;
            AdButton.interactable = value;
        }

		public void Tick()
		{
			// Throttled to once per real-time second and skipped entirely when no cooldown is
			// running.
			if (_secondsToFreeReset > 0d && (Time.realtimeSinceStartup - _lastUpdate) > 1.0f)
			{
				_lastUpdate = Time.realtimeSinceStartup;
				var prevSeconds = _secondsToFreeReset;
				_secondsToFreeReset = GameContext.CampaignModelReadOnly.SecondsToFreeReset();
                InvalidateTime();

				// Only the transition from a positive value to zero or less re-runs
				// InvalidateButtons, so buttons are rebuilt once when the cooldown ends; for
				// example, 1.2 followed by 0.
				if (prevSeconds > 0d && _secondsToFreeReset <= 0.0d)
				{
					InvalidateButtons();
                }
			}
		}

		public void OnMarketClicked()
		{
			PopupModel.OpenPopup<PopupProperties>(Popup.PrestigeMarket);
		}

        public void OnAdClicked()
        {
            PresentationContext.AdsProvider.PlayRewardedVideo(OnRewardedVideoFinished, "campaign_reset");
            // Hidden at once so the ad cannot be started twice; the button reappears when
            // InvalidateButtons next runs Show.
            AdButton.Hide();
        }

        private void OnRewardedVideoFinished(VideoAdStatus status)
        {
            // Only a fully watched ad queues the cooldown skip; other statuses leave the popup
            // unchanged.
            if(status == VideoAdStatus.Finished)
            {
                AddCommand(new SkipResetCooldownInput());
                InvalidateButtons();
            }
        }

		public void OnPrestigeClicked()
		{
            var numCoins = GameContext.CurrencyModelReadOnly.GetCurrencyAmount(GameCurrency.RawPrestige);

            // With no Boss Fur the click is ignored silently, although the button is normally
            // already locked in this case.
            if (numCoins == 0)
			{
				return;
			}

			EventAggregator.Trigger(new OnResetCampaignConfirmedEvent() { IsDouble = false });
			Context.PopupModel.OpenPopup<CampaignResetAnimationBehaviour.CampaignResetAnimationBehaviourProperties>(Popup.CampaignResetAnimation);
			OnCloseButtonClicked();
		}

        public void OnDoublePrestigeClicked()
        {
          var priceAmount = GameContext.CampaignModelReadOnly.GetDoubleResetPrice();

            // When the player cannot afford the price, the popup stays open and shows a red
            // negative response on the double button.
            if (GameContext.PriceModelReadOnly.CheckAmount(priceAmount))
            {
				EventAggregator.Trigger(new OnResetCampaignConfirmedEvent() { IsDouble = true });
				Context.PopupModel.OpenPopup<CampaignResetAnimationBehaviour.CampaignResetAnimationBehaviourProperties>(Popup.CampaignResetAnimation);
                OnCloseButtonClicked();
            }
            else
            {
                DoubleButton.ShowNegativeResponse(Color.red, "Not enough resources...");             
            }
        }
    }
}

/*
 * Shows a loot-summary popup that lists the rewards of a RewardsDictionary as pooled icons.
 * Properties select read-only mode, where only a close button shows, or claim mode, and they can
 * offer a double claim through a rewarded ad that redraws every amount times two. Claiming closes
 * the popup and raises OnClaimClickedEvent with the rewards and whether the doubling was earned.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Presentation;

namespace DalleMex.Presentation
{
	public class RewardsListBehaviour : PopupBehaviour<RewardsListBehaviour.RewardsListProperties>
	{
		public class RewardsListProperties : PopupProperties
		{
			public RewardsDictionary Rewards;
			public bool ReadOnly;
			public bool ShowDoubleClaim;

			public bool ShowBlueButton;
			public string Title;
			/// <summary>
			/// A value of 0 or less keeps the camera depth captured at context-ready time.
			/// </summary>
			public float OverrideCameraDepth;
		}

		public struct OnClaimClickedEvent : IEvent
		{
			public RewardsDictionary Rewards;
			public bool IsDouble;
		}

		public GameObject BlackLayer;
		public Transform Container;
		public TextButtonElement DoubleClaimButton;
		public Button CloseButton;
		public Button ClaimYellowButton;
		public Button ClaimBlueButton;

		public TextMeshProUGUI TitleText;

		public Canvas Canvas;
		public Camera Camera;
		/// <summary>
		/// The camera's depth captured once in OnGameContextReady, restored on any activation that
		/// has no override.
		/// </summary>
		private float _cameraDepth;
		private RewardsDictionary _rewards;
		private List<IRewardIcon> _icons;
		
		/// <summary>
		/// Becomes true only after a fully watched double-claim ad and is reset on each activation.
		/// </summary>
		private bool _isDouble;
		private bool _showBlueButton;

		public override void OnGameContextReady()
		{
			base.OnGameContextReady();
			PopupId = Popup.RewardsList;

			_icons = new List<IRewardIcon>();
			_cameraDepth = Camera.depth;
		}

		protected override void OnActivateStarted(RewardsListProperties properties)
		{
			base.OnActivateStarted(properties);
			_showBlueButton = false;

			_rewards = properties.Rewards;
			_isDouble = false;

			// For example, an override of 0 restores the depth captured at startup, so an earlier
			// override does not carry over to later activations.
			Camera.depth = properties.OverrideCameraDepth > 0 ? properties.OverrideCameraDepth : _cameraDepth;
			UpdateIcons(properties.Rewards);

			if (properties.ShowDoubleClaim)
			{
				DoubleClaimButton.gameObject.SetActive(true);
			}
			else
			{
				DoubleClaimButton.gameObject.SetActive(false);
			}

			// Read-only mode also hides the double-claim button, overriding the ShowDoubleClaim
			// choice made just above.
			if (properties.ReadOnly)
			{
				CloseButton.gameObject.SetActive(true);
				ClaimYellowButton.gameObject.SetActive(false);
				ClaimBlueButton.gameObject.SetActive(false);
				DoubleClaimButton.gameObject.SetActive(false);
			}
			else
			{
				CloseButton.gameObject.SetActive(false);

				if (_showBlueButton)
				{
				    ClaimBlueButton.gameObject.SetActive(true);
                    ClaimYellowButton.gameObject.SetActive(false);
				}
				else
				{
				    ClaimBlueButton.gameObject.SetActive(false);
				    ClaimYellowButton.gameObject.SetActive(true);
				}
			}

			if (!String.IsNullOrEmpty(properties.Title))
			{
				TitleText.text = properties.Title;
			}
			else
			{
				TitleText.text = "Loot Summary";
			}

			ShowNoCurrencies();
			BlackLayer.gameObject.SetActive(false);
		}

		/// <summary>
		/// Rebuilds every icon from scratch, returning the old icons to the pool first. Each
		/// reward's shown Amount is multiplied by multiple; for example, 50 becomes 100 when
		/// redrawn with 2 after the ad.
		/// </summary>
		private void UpdateIcons(RewardsDictionary rewards, int multiple = 1)
		{
			foreach (IRewardIcon icon in _icons)
			{
				RemoveIcon(icon, false);
			}
			_icons.Clear();

			SortRewards(rewards);

			foreach (var valuePair in rewards.Data)
			{
				foreach (Reward reward in valuePair.Value)
				{
					Reward multipliedReward = reward;
					multipliedReward.Amount = multipliedReward.Amount * multiple;
					AddIcon(multipliedReward);
				}
			}
		}

		private void SortRewards(RewardsDictionary rewards)
		{
		}

		private void AddIcon(Reward rewardData)
		{
			var icon = Context.RewardIconModel.CreateRewardIcon(PresentationContext.Pools, Container, rewardData, PopupId);
			_icons.Add(icon);
		}

		private void RemoveIcon(IRewardIcon icon, bool removeFromDictionary)
		{
			if (removeFromDictionary)
			{
				_icons.Remove(icon);
			}

			icon.ReturnToPool();
		}

		private void OnRewardedVideoFinished(VideoAdStatus status)
		{
			if (status == VideoAdStatus.Finished)
			{
				_isDouble = true;
				UpdateIcons(_rewards, 2);
				TitleText.text = "Double Loot Summary";
			}

			// The input-blocking black layer is removed whatever the ad status, so a skipped or
			// failed ad unblocks the popup without doubling.
			BlackLayer.gameObject.SetActive(false);
		}

		public void OnCloseSpecialClicked()
		{
		}

		public void OnClaimClicked()
		{
			OnCloseButtonClicked();
			// The event carries the rewards dictionary from the properties together with IsDouble,
			// which records whether the doubling was earned.
			EventAggregator.Trigger(new OnClaimClickedEvent() { Rewards = _rewards, IsDouble = _isDouble });
		}

		public void OnDoubleRewardsClicked()
		{
			// The button is hidden before the ad starts, so only one doubling attempt can be made
			// per activation, and the black layer blocks input until the ad callback runs.
			DoubleClaimButton.gameObject.SetActive(false);
			BlackLayer.gameObject.SetActive(true);
            PresentationContext.AdsProvider.PlayRewardedVideo(OnRewardedVideoFinished, "campaign_claim_double");
		}
	}
}

/*
 * Shows a level-up popup with a "Level N" title and one pooled icon per reward in the properties.
 * Each activation returns the previous icons to the pool before creating new ones, and the claim
 * button simply closes the popup.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DalleMex.Game;
using DalleMex.Presentation;

namespace DalleMex.Presentation
{
	public class LevelUpRewardBehaviour : PopupBehaviour<LevelUpRewardBehaviour.LevelUpPopupProperties>
	{
		public class LevelUpPopupProperties : PopupProperties
		{
			public int NewLevel;
			public List<Reward> Rewards;
		}

		public Transform Container;
		public Button ClaimButton;
		public TextMeshProUGUI TitleText;

		private List<Reward> _rewards;
		/// <summary>
		/// Maps each shown reward to its pooled icon so the icon can be returned later; keys come
		/// from the activation's reward list.
		/// </summary>
		private Dictionary<Reward, IRewardIcon> _icons;

		public override void OnGameContextReady()
		{
			base.OnGameContextReady();
			PopupId = Popup.LevelUpReward;

			_icons = new Dictionary<Reward, IRewardIcon>();
		}

		protected override void OnActivateStarted(LevelUpPopupProperties properties)
		{
			base.OnActivateStarted(properties);
			_rewards = properties.Rewards;
			UpdateIcons(_rewards);

			ClaimButton.gameObject.SetActive(true);
			ShowNoCurrencies();

			TitleText.text = "Level " + properties.NewLevel;
		}

		private void UpdateIcons(List<Reward> rewards)
		{
			// RemoveIcon is passed false so the dictionary is not changed while its keys are being
			// enumerated; Clear empties it afterwards.
			foreach (var key in _icons.Keys)
			{
				RemoveIcon(key, false);
			}
			_icons.Clear();

			foreach (var reward in rewards)
			{
				AddIcon(reward);
			}
		}

		private void AddIcon(Reward rewardData)
		{
			var icon = Context.RewardIconModel.CreateRewardIcon(PresentationContext.Pools, Container, rewardData, PopupId);
			// Dictionary.Add throws if the same reward key appears twice in one list.
			_icons.Add(rewardData, icon);
		}

		private void RemoveIcon(Reward rewardData, bool removeFromDictionary)
		{
			var icon = _icons[rewardData] as Component;
			PresentationContext.Pools.Return(icon);

			if (removeFromDictionary)
			{
				_icons.Remove(rewardData);
			}
		}

		public void OnClaimClicked()
		{
			OnCloseButtonClicked();
		}
	}
}

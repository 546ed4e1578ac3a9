/*
 * Registered as the LevelUpReward popup. It opens itself whenever a player level-up event arrives,
 * showing "Level N" and an icon for that level's reward, and Claim closes it. Icons come from
 * RewardIconModel and go back to the shared pools. Each level-up returns the previous icons and
 * creates one new icon, so the dictionary holds at most one entry after an update.
 */
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class FastRunBehaviour : PopupBehaviour<PopupProperties>
    {
        public Transform Container;
        public Button ClaimButton;
        public TextMeshProUGUI TitleText;

        /// <summary>
        /// Icons keyed by the reward they show; UpdateIcons empties it before each Add, so a
        /// repeated reward does not collide.
        /// </summary>
        private Dictionary<Reward, IRewardIcon> _icons;
        /// <summary>
        /// The reward from the most recent level-up event.
        /// </summary>
        public Reward _reward;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();

            PopupId = Popup.LevelUpReward;

            _icons = new Dictionary<Reward, IRewardIcon>();
        }

        #region ContextHandler

        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            EventAggregatorGame.Register<PlayerModel.OnPlayerLevelUpEvent>(OnPlayerLevelUp, HandlerPriority.NORMAL, false);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            EventAggregatorGame.Unregister<PlayerModel.OnPlayerLevelUpEvent>(OnPlayerLevelUp);
        }

        #endregion ContextHandler



        private void OnPlayerLevelUp(PlayerModel.OnPlayerLevelUpEvent evt)
        {
            _reward = evt.Reward;

            UpdateIcons(_reward);
            ClaimButton.gameObject.SetActive(true);

            ShowNoCurrencies();

            TitleText.text = "Level " + evt.NewLevel;

            // The popup activates itself from the event rather than being opened by a caller.
            ActivateView(new PopupProperties());
        }

        private void UpdateIcons(Reward reward)
        {
            foreach (Reward rewardData in _icons.Keys)
            {
                // The false flag avoids removing entries while enumerating Keys, which would break
                // the loop; the dictionary is cleared once afterwards.
                RemoveIcon(rewardData, false);
            }
            _icons.Clear();

            AddIcon(reward);
        }

        private void AddIcon(Reward rewardData)
        {
            IRewardIcon icon = Context.RewardIconModel.CreateRewardIcon(PresentationContext.Pools, Container, rewardData, PopupId);
            _icons.Add(rewardData, icon);
        }

        private void RemoveIcon(Reward rewardData, bool removeFromDictionary)
        {
            // Icons are returned to the pool as Components, the same pool passed to
            // CreateRewardIcon.
            Component rewardIcon = _icons[rewardData] as Component;
            PresentationContext.Pools.Return(rewardIcon);
            if (removeFromDictionary)
            {
                _icons.Remove(rewardData);
            }
        }

        #region OnButtonClicked

        public void OnCloseToolTipClicked()
        {
        }

        public void OnClaimClicked()
        {
            OnCloseButtonClicked();
        }

        #endregion OnButtonClicked
    }
}

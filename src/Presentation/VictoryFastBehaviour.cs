/*
 * Fast victory popup that lists pooled reward icons and the win and loss counts, then claims the
 * rewards as a command. On activation it stores the rewards, rebuilds the icons and writes the two
 * counters. Claiming sends the rewards with IsDouble set to false and closes the popup.
 */
using System.Collections.Generic;
using DalleMex.Game;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class VictoryFastBehaviour : PopupBehaviour<VictoryFastBehaviour.OpenProperties>
    {
        public class OpenProperties : PopupProperties
        {
            public RewardsDictionary Rewards;
            public int WinCount;
            public int LostCount;
        }

        public Transform Container;
        public TextMeshProUGUI WinCountText;
        public TextMeshProUGUI LostCountText;
        
        private RewardsDictionary _rewards;
        /// <summary>
        /// Icons currently shown in Container, kept so the next rebuild can return them to the
        /// pool.
        /// </summary>
        private readonly List<IRewardIcon> _icons = new List<IRewardIcon>();

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            
            this.PopupId = Popup.VictoryFast;
        }

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);
            
            this.ShowNoCurrencies();
            
            _rewards = _openProperties.Rewards;
            this.UpdateIcons(_rewards);
            // For example, WinCount 3 shows "Wins: 3".
            this.WinCountText.text = "Wins: " + _openProperties.WinCount;
            this.LostCountText.text = "Lost: " + _openProperties.LostCount;
        }
        
        /// <summary>
        /// Returns every shown icon to the pool, then creates one icon per reward in the order of
        /// rewards.Data; multiple scales each amount and defaults to 1.
        /// </summary>
        private void UpdateIcons(RewardsDictionary rewards, int multiple = 1)
        {
            foreach (IRewardIcon icon in _icons)
            {
                // Passes false because removing items from _icons during this foreach would throw;
                // the list is cleared afterwards.
                this.RemoveIcon(icon, false);
            }

            _icons.Clear();

            this.SortRewards(rewards);

            foreach (KeyValuePair<RewardType, List<Reward>> rewardData in rewards.Data)
            {
                foreach (Reward reward in rewardData.Value)
                {
                    Reward r = reward;
                    r.Amount *= multiple;
                    this.AddIcon(r);
                }
            }
        }

        private void SortRewards(RewardsDictionary rewards)
        {
        }

        /// <summary>
        /// Creates the icon under Container, tagged with this popup's id, and tracks it for later
        /// release.
        /// </summary>
        private void AddIcon(Reward rewardData)
        {
            IRewardIcon addedIcon = this.Context.RewardIconModel.CreateRewardIcon(this.PresentationContext.Pools,
                this.Container, rewardData, this.PopupId);
            _icons.Add(addedIcon);
        }

        private void RemoveIcon(IRewardIcon icon, bool removeFromDictionary)
        {
            if (removeFromDictionary)
            {
                _icons.Remove(icon);
            }

            icon.ReturnToPool();
        }

        public void OnClaimClicked()
        {
            // This popup has no double option, so IsDouble is always false.
            this.AddCommand(new ClaimDungeonRewardsInput()
            {
                Rewards = _rewards.ToList(),
                IsDouble = false,
            });
            
            this.OnCloseButtonClicked();
        }
    }
}

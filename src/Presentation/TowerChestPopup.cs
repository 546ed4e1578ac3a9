/*
 * Shows the rewards of a tower chest as pooled icons and lets the player claim them. SetData
 * stores the rewards and rebuilds the icons. A claim sends a ClaimTowerChestRewardsInput command
 * with the stored rewards, triggers ChestLootClaimedEvent and hides the popup.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DalleMex.Common;
using DalleMex.Game;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    public partial class TowerChestPopup : Behaviour
    {
        public TowerBehaviour TowerBehaviour;
        public TextMeshProUGUI Caption;
        public Transform Container;

        private List<IRewardIcon> _icons = new List<IRewardIcon>();
        private RewardsDictionary _rewardsDictionary;

        public void SetData(TowerStageData towerStageData, RewardsDictionary rewards)
        {
            Caption.text = towerStageData.Caption;
            _rewardsDictionary = rewards;
            UpdateIcons(rewards);
        }

        private void UpdateIcons(RewardsDictionary rewards, int multiple = 1)
        {
            foreach (var icon in _icons)
            {
                // Passing false leaves the list untouched during the foreach, which would
                // otherwise throw; the list is then cleared in one step.
                RemoveIcon(icon, false);
            }

            _icons.Clear();

            SortRewards(rewards);

            // One icon is added per reward in every list of the dictionary. Each amount is
            // multiplied by multiple, which defaults to 1, so SetData shows the amounts unchanged.
            foreach (var rewardKeyValuePair in rewards.Data)
            {
                foreach (var rewardData in rewardKeyValuePair.Value)
                {
                    Reward reward = rewardData;
                    reward.Amount = reward.Amount * multiple;
                    AddIcon(reward);
                }
            }
        }

        private void SortRewards(RewardsDictionary rewards)
        {
        }

        private void AddIcon(Reward rewardData)
        {
            IRewardIcon slot = Context.RewardIconModel.CreateRewardIcon(PresentationContext.Pools, Container, rewardData, Popup.None);
            _icons.Add(slot);
        }

        private void RemoveIcon(IRewardIcon icon, bool removeFromDictionary)
        {
            if (removeFromDictionary)
                _icons.Remove(icon);
            icon.ReturnToPool();
        }

        public void OnClaimClicked()
        {
            ClaimRewards();
        }

        private void ClaimRewards()
        {
            // The rewards come from the dictionary kept by SetData, so SetData must run before a
            // claim.
            AddCommand(new ClaimTowerChestRewardsInput {Rewards = _rewardsDictionary.ToList()});
            EventAggregator.Trigger(new ChestLootClaimedEvent());
            OnCloseClicked();
        }

        public void OnCloseClicked()
        {
            gameObject.SetActive(false);
        }
    }
}

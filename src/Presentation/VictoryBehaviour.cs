/*
 * Victory popup that shows the rewards of a finished run as pooled icons, sends a claim command,
 * and can double the rewards after a rewarded video. Each activation copies the rewards, fight
 * data and both team lists from the open properties, rebuilds the icons, and shows or hides the
 * double-claim button. A finished video sets the double flag and redraws the icons with amounts
 * times two. The claim command carries the reward list together with that flag. The stats button
 * passes the stored fight data and teams on to the fight stats popup.
 */
using System.Collections.Generic;
using DalleMex.FightCore;
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class VictoryBehaviour : PopupBehaviour<VictoryBehaviour.VictoryPopupProperties>
    {
        public class VictoryPopupProperties : PopupProperties
        {
            public bool ShowDoubleClaim;
            public List<FightData> FightsData;
            public RewardsDictionary Rewards;
            public List<List<IHeroDataReadOnly>> LeftTeams;
            public List<List<IHeroDataReadOnly>> RightTeams;
            public Loop Loop;
        }

        public Transform Container;
        public TextButtonElement ClaimDoubleButton;

        private List<FightData> _fightsData;
        private RewardsDictionary _rewards;
        /// <summary>
        /// True only after a rewarded video reports Finished; reset to false on every activation.
        /// </summary>
        private bool _isDouble;
        private List<List<IHeroDataReadOnly>> _leftTeams;
        private List<List<IHeroDataReadOnly>> _rightTeams;
        /// <summary>
        /// Icons currently shown in Container, kept so the next rebuild can return them to the
        /// pool.
        /// </summary>
        private readonly List<IRewardIcon> _icons = new List<IRewardIcon>();

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            
            this.PopupId = Popup.Victory;
        }

        protected override void OnActivateStarted(VictoryPopupProperties properties)
        {
            base.OnActivateStarted(properties);
            
            _rewards = _openProperties.Rewards;
            // Reset here so a doubled claim from an earlier opening does not carry over to new
            // rewards.
            _isDouble = false;
            _fightsData = _openProperties.FightsData;
            _leftTeams = _openProperties.LeftTeams;
            _rightTeams = _openProperties.RightTeams;
            
            this.UpdateIcons(_rewards);

            if (_openProperties.ShowDoubleClaim)
            {
                this.ClaimDoubleButton.gameObject.SetActive(true);
            }
            else
            {
                this.ClaimDoubleButton.gameObject.SetActive(false);
            }

            this.ShowNoCurrencies();
        }
        
        /// <summary>
        /// Returns every shown icon to the pool, then creates one icon per reward in the order of
        /// rewards.Data, with each amount scaled by multiple.
        /// </summary>
        private void UpdateIcons(RewardsDictionary rewards, int multiple = 1)
        {
            foreach (IRewardIcon icon in _icons)
            {
                // Passes false because removing items from _icons while enumerating it would
                // throw; the list is cleared in one go below.
                this.RemoveIcon(icon, false);
            }

            _icons.Clear();

            this.SortRewards(rewards);
            foreach (KeyValuePair<RewardType, List<Reward>> rewardData in rewards.Data)
            {
                foreach (Reward reward in rewardData.Value)
                {
                    Reward r = reward;
                    // With multiple 2, a reward of 50 is shown as 100; with the default 1, amounts
                    // are unchanged.
                    r.Amount *= multiple;
                    this.AddIcon(r);
                }
            }
        }

        private void SortRewards(RewardsDictionary rewards)
        {
        }

        /// <summary>
        /// Creates the icon under Container, tagged with this popup's id, and records it so a later
        /// UpdateIcons can release it.
        /// </summary>
        private void AddIcon(Reward rewardData)
        {
            IRewardIcon addedIcon = this.Context.RewardIconModel.CreateRewardIcon(this.PresentationContext.Pools,
                this.Container, rewardData, this.PopupId);
            _icons.Add(addedIcon);
        }

        /// <summary>
        /// removeFromDictionary must be false when called inside a loop over _icons.
        /// </summary>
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
            // The doubling is not applied to the list here; the command receives the IsDouble flag
            // along with the rewards.
            this.AddCommand(new ClaimDungeonRewardsInput()
            {
                Rewards = _rewards.ToList(), 
                IsDouble = _isDouble
            });
            this.OnCloseButtonClicked();
        }

        public void OnClaimDoubleClicked()
        {
            // The button is hidden before the video plays, and nothing shows it again, so a failed
            // or skipped video still removes the double option.
            ClaimDoubleButton.gameObject.SetActive(false);
            // The placement name is the Loop value followed by "_claim_double".
            this.PresentationContext.AdsProvider.PlayRewardedVideo(this.OnRewardedVideoFinished, _openProperties.Loop + "_claim_double");
        }

        private void OnRewardedVideoFinished(VideoAdStatus status)
        {
            // Any status other than Finished leaves the flag false and the icons at single
            // amounts.
            if (status == VideoAdStatus.Finished)
            {
                _isDouble = true;

                this.UpdateIcons(_rewards, 2);
            }
        }

        public void OnStatsClicked()
        {
            this.Context.PopupModel.OpenPopup<FightStatsBehaviour.FightStatsProperties>(Popup.FightStats, new FightStatsBehaviour.FightStatsProperties()
            {
                FightsData = _fightsData,
                LeftTeams = _leftTeams,
                RightTeams = _rightTeams,
            });
        }
    }
}

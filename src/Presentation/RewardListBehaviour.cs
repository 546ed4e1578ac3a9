using System.Collections.Generic;
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Reward icons for a count of something: each reward is given per one and shown times the
    /// amount.
    /// </summary>
    public class RewardListBehaviour : Behaviour
    {
        public Transform Container;

        private readonly List<IRewardIcon> _icons = new List<IRewardIcon>();
        private List<Reward> _rewards = new List<Reward>();

        public void Draw(List<Reward> rewards, long amount)
        {
            _rewards = rewards;
            SetAmount(amount);
        }

        /// <summary>
        /// Rebuilds the icons for the rewards of the last Draw times the amount.
        /// </summary>
        public void SetAmount(long amount)
        {
            foreach (IRewardIcon icon in _icons)
            {
                icon.ReturnToPool();
            }
            _icons.Clear();

            foreach (Reward reward in _rewards)
            {
                Reward scaled = reward;
                scaled.Amount = reward.Amount * amount;
                _icons.Add(Context.RewardIconModel.CreateRewardIcon(PresentationContext.Pools, Container, scaled, Popup.None));
            }
        }
    }
}

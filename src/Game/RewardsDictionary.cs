/*
 * Collects rewards grouped by kind, merging any two with the same kind, item id and level into one
 * entry whose amount is the sum. Every add path goes through AddReward, so merging applies to
 * single rewards, lists and other dictionaries alike.
 */
using System.Collections.Generic;

namespace DalleMex.Game
{
    public class RewardsDictionary
    {
        private readonly Dictionary<RewardType, List<Reward>> _rewards;

        public RewardsDictionary()
        {
            _rewards = new Dictionary<RewardType, List<Reward>>();
        }

        /// <summary>
        /// Exposes the live dictionary, so changes made through it skip merging.
        /// </summary>
        public Dictionary<RewardType, List<Reward>> Data => _rewards;

        public void AddReward(Reward reward)
        {
            if (!_rewards.ContainsKey(reward.RewardType))
            {
                List<Reward> rewards = new List<Reward>();
                _rewards.Add(reward.RewardType, rewards);
            }

            // A level of 0 is stored as 1, so unset and level-1 rewards merge; the change is made
            // to this copy of the struct, not the caller's.
            if (reward.Level == 0)
            {
                reward.Level = 1;
            }
            
            // Adding 50 gold and then 20 gold of the same id and level leaves one entry of 70.
            int idx = Contains(reward.RewardType, reward.TypeId, reward.Level);
            if (idx != -1)
            {
                var tmpReward = _rewards[reward.RewardType][idx];
                // The list holds struct copies, so the merged entry is written back as a new
                // value.
                _rewards[reward.RewardType][idx] = new Reward()
                {
                    TypeId = reward.TypeId,
                    RewardType = reward.RewardType,
                    Amount = tmpReward.Amount + reward.Amount,
                    Level = reward.Level
                };
            }
            else
            {
                _rewards[reward.RewardType].Add(reward);
            }
        }

        private int Contains(RewardType rewardType, int id, int level)
        {
            int counter = 0;

            foreach (var reward in _rewards[rewardType])
            {
                if (reward.TypeId == id && reward.Level == level)
                {
                    return counter;
                }

                counter++;
            }

            return -1;
        }

        public void AddRewards(RewardsDictionary rewards)
        {
            foreach (var kvp in rewards.Data)
            {
                foreach (var reward in kvp.Value)
                {
                    AddReward(reward);
                }
            }
        }

        public void AddRewards(List<Reward> rewards)
        {
            foreach (var reward in rewards)
            {
                AddReward(reward);
            }
        }

        /// <summary>
        /// Flattens all groups into a new list; within each kind the order is insertion order.
        /// </summary>
        public List<Reward> ToList()
        {
            List<Reward> rewards = new List<Reward>();

            foreach (var kvp in _rewards)
            {
                foreach (var reward in kvp.Value)
                {
                    rewards.Add(reward);
                }
            }

            return rewards;
        }

        public void Clear()
        {
            _rewards.Clear();
        }
    }
}

/*
 * Read view over one shard that pairs its definition with its session data. DefId, def_id, IsEmpty
 * and GetAmount cope with a missing definition or session and return null or 0. The other
 * properties and GetSellRewards read Definition directly, so they need it set.
 */
using System.Collections.Generic;
using Shared.Utils;

namespace DalleMex.Game
{
    public class ShardData : IShardDataReadOnly
    {
        public ShardDefData Definition;

        private ShardSessionData Session;

        public string DefId => Definition?.Id;
        public int def_id => Definition?.def_id ?? 0;

        public bool IsEmpty()
        {
            // True when there is no definition or its def_id is 0.
            return def_id == 0;
        }

        public void SetSessionData(ShardSessionData Session)
        {
            this.Session = Session;
        }

        public long GetAmount()
        {
            return Session?.Amount ?? 0;
        }

        /// <summary>
        /// Converts the definition's type string with the ToEnum extension from Shared.Utils.
        /// </summary>
        public ShardType ShardType => Definition.type.ToEnum<ShardType>();
        public string Name => Definition.name;
        public string Element => Definition.element;
        public string Profession => Definition.profession;
        public string Description => Definition.description;
        public string TargetId => Definition.target_id;
        public string Sprite => Definition.sprite;
        public int Stars => Definition.stars;
        public long SummonAmount => Definition.amount;

        /// <summary>
        /// Gives at most one currency reward: sell_price_type becomes a currency def_id through
        /// rewardsModel, which is 0 if unknown, and the amount is sell_price_amount; with no
        /// positive price the list is empty.
        /// </summary>
        public List<Reward> GetSellRewards(IRewardsModel rewardsModel)
        {
            List<Reward> rewards = new List<Reward>();

            if (Definition.sell_price_amount > 0)
            {
                rewards.Add(new Reward()
                {
                    RewardType = RewardType.Currencies,
                    TypeId = rewardsModel.GetRewardDefId(RewardType.Currencies, Definition.sell_price_type),
                    Amount = Definition.sell_price_amount
                });
            }

            return rewards;
        }
    }
}

using System.Collections.Generic;
using DalleMex.FightCore;

namespace DalleMex.Game
{
    /// <summary>
    /// Runtime view of one stack of items: the definition holds the static data and the session
    /// the amount owned. Without a definition the item is empty.
    /// </summary>
    public class ItemData : IItemDataReadOnly
    {
        private ItemSessionData _session;

        public ItemDefData Definition { get; private set; }

        public List<StatData> Stats => Definition?.Stats ?? new List<StatData>();

        public string DefId => Definition?.id;

        public int def_id => Definition?.def_id ?? 0;

        /// <summary>
        /// Percentage boost on the hero's base armour, from the item's Armor stats.
        /// </summary>
        public double Armor => GetStatValue(StatName.Armor);

        public double Health => GetStatValue(StatName.Hp);

        public double Dps => GetStatValue(StatName.Dps);

        public void SetDefinition(ItemDefData definition)
        {
            Definition = definition;
        }

        /// <summary>
        /// The sum of the item's stats with this name; 0 when it has none.
        /// </summary>
        private double GetStatValue(StatName statName)
        {
            double value = 0;
            foreach (StatData statData in Stats)
            {
                if (statData.Definition != null && statData.Definition.id == statName.ToString())
                {
                    value += statData.Value;
                }
            }

            return value;
        }

        /// <summary>
        /// The session object is shared with the session model, so later amount changes show here.
        /// </summary>
        public void SetSessionData(ItemSessionData session)
        {
            _session = session;
        }

        /// <summary>
        /// Sets the amount shown by this view only: the view gets its own session entry, so the
        /// saved amount changes only through ItemModel.
        /// </summary>
        public void SetAmount(long amount)
        {
            _session = new ItemSessionData {DefId = def_id, Amount = amount};
        }

        public long GetAmount()
        {
            return _session?.Amount ?? 0;
        }

        public string GetName()
        {
            return Definition.name;
        }

        public int GetLevel()
        {
            return Definition.level;
        }

        public string GetAssetId()
        {
            return Definition.icon;
        }

        public bool IsEmpty()
        {
            return Definition == null;
        }

        public ItemType GetItemType()
        {
            return Definition.ItemType;
        }

        /// <summary>
        /// The craft price of one item times the amount; empty when crafting costs nothing.
        /// </summary>
        public List<Price> GetCraftPrice(IPriceModel priceModel, long amount)
        {
            List<Price> price = new List<Price>();
            if (Definition.craft_price_amount > 0)
            {
                price.Add(new Price
                {
                    Type = PriceType.Currencies,
                    Id = priceModel.GetPriceDefId(PriceType.Currencies, Definition.craft_price_id),
                    Amount = Definition.craft_price_amount * amount
                });
            }

            return price;
        }

        /// <summary>
        /// The selling price of one item; empty when the price is not positive.
        /// </summary>
        public List<Reward> GetSellRewards(IRewardsModel rewardsModel)
        {
            List<Reward> rewards = new List<Reward>();
            if (Definition.selling_price > 0)
            {
                rewards.Add(new Reward
                {
                    RewardType = RewardType.Currencies,
                    TypeId = rewardsModel.GetRewardDefId(RewardType.Currencies, Definition.selling_currency),
                    Amount = Definition.selling_price
                });
            }

            return rewards;
        }
    }
}

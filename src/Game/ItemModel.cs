using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;

namespace DalleMex.Game
{
    /// <summary>
    /// Keeps the player's item stacks in sync with the "item_storage" session data, and prices
    /// crafting, upgrading and disassembling of items.
    /// </summary>
    public class ItemModel : GameModel, IItemModel
    {
        public struct OnNewItemEvent : IEvent
        {
            public ItemData ItemData;
        }

        public struct OnItemChangedEvent : IEvent
        {
            public ItemData itemData;
        }

        private readonly ItemsSessionModel _itemsSessionModel;

        public ItemModel(GameContext gameContext) : base(gameContext)
        {
            PlayerItems = new List<ItemData>();
            PlayerItemsReadOnly = new List<IItemDataReadOnly>();

            _progressModelEnvelope = new ItemsEnvelope();
            gameContext.RegisterEnvelope(ItemsEnvelope.Id, typeof(ItemsEnvelope));

            _itemsSessionModel = new ItemsSessionModel();
            gameContext.RegisterSessionModel(ItemsEnvelope.Id, _itemsSessionModel);
        }

        public List<ItemData> PlayerItems { get; }

        public List<IItemDataReadOnly> PlayerItemsReadOnly { get; }

        private DefinitionsModel DefinitionsModel => _gameContext.DefinitionsModel;

        public override void LoadSessionData()
        {
            RefreshItems();
        }

        /// <summary>
        /// Rebuilds both lists from session data, skipping entries whose definition is missing.
        /// </summary>
        private void RefreshItems()
        {
            PlayerItems.Clear();
            PlayerItemsReadOnly.Clear();

            foreach (ItemSessionData session in _itemsSessionModel.GetData().Items)
            {
                ItemDefData itemDef = DefinitionsModel.ItemDefModel.GetDefinition(session.DefId, false, true);
                if (itemDef == null)
                {
                    continue;
                }

                ItemData itemData = CreateItemData(itemDef, session);
                PlayerItems.Add(itemData);
                PlayerItemsReadOnly.Add(itemData);
            }
        }

        /// <summary>
        /// OnNewItemEvent fires only for definitions that have an icon.
        /// </summary>
        private ItemData CreateItemData(ItemDefData def, ItemSessionData session)
        {
            ItemData itemData = new ItemData();
            itemData.SetDefinition(def);
            itemData.SetSessionData(session);
            if (!string.IsNullOrEmpty(def.icon))
            {
                EventAggregator.Trigger(new OnNewItemEvent {ItemData = itemData});
            }

            return itemData;
        }

        /// <summary>
        /// When the player owns no item with this id, a fresh ItemData with amount 0 is returned
        /// instead of null. For id 0 or an unknown id it is empty.
        /// </summary>
        public ItemData GetItemsById(int itemId)
        {
            foreach (ItemData itemData in PlayerItems)
            {
                if (itemData.def_id == itemId)
                {
                    return itemData;
                }
            }

            ItemData result = new ItemData();
            if (itemId != 0)
            {
                ItemDefData itemDef = DefinitionsModel.ItemDefModel.GetDefinition(itemId, false, true);
                if (itemDef != null)
                {
                    result.SetDefinition(itemDef);
                }
            }

            return result;
        }

        /// <summary>
        /// Owned items of one slot type.
        /// </summary>
        public List<IItemDataReadOnly> GetItemsByType(ItemType type)
        {
            List<IItemDataReadOnly> result = new List<IItemDataReadOnly>();
            foreach (ItemData itemData in PlayerItems)
            {
                if (itemData.GetAmount() > 0 && itemData.GetItemType() == type)
                {
                    result.Add(itemData);
                }
            }

            return result;
        }

        /// <summary>
        /// The owned item of the highest level of one slot type, or null when none is owned.
        /// </summary>
        public IItemDataReadOnly GetBestItem(ItemType itemType)
        {
            List<IItemDataReadOnly> items = GetItemsByType(itemType);
            if (items.Count == 0)
            {
                return null;
            }

            items.Sort(SortByLevel);
            return items[0];
        }

        /// <summary>
        /// The definition of the same slot type one level higher, or null at the top level.
        /// </summary>
        public ItemDefData GetNextUpgrade(int itemDefId)
        {
            ItemDefData itemDef = DefinitionsModel.ItemDefModel.GetDefinition(itemDefId, false, true);
            if (itemDef == null)
            {
                return null;
            }

            foreach (ItemDefData def in DefinitionsModel.ItemDefModel.GetDefinitions())
            {
                if (def.type == itemDef.type && def.level == itemDef.level + 1)
                {
                    return def;
                }
            }

            return null;
        }

        /// <summary>
        /// Sums the craft price of one item of every level after startDefId up to and including
        /// itemDefId, one price per currency.
        /// </summary>
        public List<Price> GetUpgradePrice(int startDefId, int itemDefId)
        {
            List<Price> result = new List<Price>();
            ItemDefData step = GetNextUpgrade(startDefId);
            while (step != null)
            {
                if (step.craft_price_amount > 0)
                {
                    AddPrice(result, _gameContext.PriceModel.GetPriceDefId(PriceType.Currencies, step.craft_price_id),
                        step.craft_price_amount);
                }

                if (step.def_id == itemDefId)
                {
                    break;
                }

                step = GetNextUpgrade(step.def_id);
            }

            return result;
        }

        private static void AddPrice(List<Price> prices, int currencyId, long amount)
        {
            for (int i = 0; i < prices.Count; i++)
            {
                if (prices[i].Type == PriceType.Currencies && prices[i].Id == currencyId)
                {
                    Price price = prices[i];
                    price.Amount += amount;
                    prices[i] = price;
                    return;
                }
            }

            prices.Add(new Price {Type = PriceType.Currencies, Id = currencyId, Amount = amount});
        }

        public List<Price> GetCraftPrice(int itemDefId, long amount)
        {
            return GetItemsById(itemDefId).GetCraftPrice(_gameContext.PriceModel, amount);
        }

        /// <summary>
        /// The disassemble rewards of the item's level, times the amount.
        /// </summary>
        public List<Reward> GetDissasembleRewards(int itemDefId, long amount)
        {
            List<Reward> rewards = new List<Reward>();
            ItemDefData itemDef = DefinitionsModel.ItemDefModel.GetDefinition(itemDefId, false, true);
            if (itemDef == null)
            {
                return rewards;
            }

            DisassembleRewardDefData rewardDef = DefinitionsModel.DisassembleRewardDefModel.GetDefinition(itemDef.level, false, true);
            if (rewardDef == null)
            {
                return rewards;
            }

            AddDisassembleReward(rewards, rewardDef.currency_1_id, rewardDef.currency_1_amount, amount);
            AddDisassembleReward(rewards, rewardDef.currency_2_id, rewardDef.currency_2_amount, amount);
            AddDisassembleReward(rewards, rewardDef.currency_3_id, rewardDef.currency_3_amount, amount);
            return rewards;
        }

        private void AddDisassembleReward(List<Reward> rewards, string currencyId, int currencyAmount, long amount)
        {
            if (!string.IsNullOrEmpty(currencyId) && currencyAmount > 0)
            {
                rewards.Add(new Reward
                {
                    RewardType = RewardType.Currencies,
                    TypeId = _gameContext.RewardsModel.GetRewardDefId(RewardType.Currencies, currencyId),
                    Amount = currencyAmount * amount
                });
            }
        }

        /// <summary>
        /// Builds an ItemData that is not stored in PlayerItems or in the session. It returns null
        /// when the definition is missing.
        /// </summary>
        public ItemData CreateNewItemData(int definitionId, long amount)
        {
            ItemDefData itemDef = DefinitionsModel.ItemDefModel.GetDefinition(definitionId, false, true);
            if (itemDef == null)
            {
                Log.Error("ItemModel.CreateNewItemData(): missing item definition [" + definitionId + "]!");
                return null;
            }

            return CreateItemData(itemDef, new ItemSessionData {DefId = definitionId, Amount = amount});
        }

        /// <summary>
        /// A negative amount removes items, and its log entry records the positive value. The
        /// cached ItemData is refreshed before OnItemChangedEvent fires.
        /// </summary>
        public void AddAmount(int itemId, long amount)
        {
            _itemsSessionModel.AddAmount(itemId, amount);

            if (amount > 0)
            {
                SaveLogEvent(new ItemAddedEventLog {DefId = itemId, Amount = amount});
            }
            else
            {
                SaveLogEvent(new ItemRemovedEventLog {DefId = itemId, Amount = -amount});
            }

            ItemData itemData = UpdateItemData(_itemsSessionModel.GetItemSessionData(itemId));
            EventAggregator.Trigger(new OnItemChangedEvent {itemData = itemData});
        }

        /// <summary>
        /// An item the player did not own yet is added to both lists.
        /// </summary>
        private ItemData UpdateItemData(ItemSessionData sessionData)
        {
            foreach (ItemData itemData in PlayerItems)
            {
                if (itemData.def_id == sessionData.DefId)
                {
                    itemData.SetSessionData(sessionData);
                    return itemData;
                }
            }

            ItemDefData itemDef = DefinitionsModel.ItemDefModel.GetDefinition(sessionData.DefId, false, true);
            ItemData newItemData = new ItemData();
            if (itemDef != null)
            {
                newItemData = CreateItemData(itemDef, sessionData);
                PlayerItems.Add(newItemData);
                PlayerItemsReadOnly.Add(newItemData);
            }
            else
            {
                newItemData.SetSessionData(sessionData);
            }

            return newItemData;
        }

        /// <summary>
        /// Higher level first; the same level by definition id.
        /// </summary>
        public int SortByLevel(IItemDataReadOnly x, IItemDataReadOnly y)
        {
            int result = y.GetLevel().CompareTo(x.GetLevel());
            return result != 0 ? result : x.def_id.CompareTo(y.def_id);
        }

        /// <summary>
        /// Lower level first; the same level by definition id.
        /// </summary>
        public int SortByLevelAscending(IItemDataReadOnly x, IItemDataReadOnly y)
        {
            int result = x.GetLevel().CompareTo(y.GetLevel());
            return result != 0 ? result : x.def_id.CompareTo(y.def_id);
        }

        public void Reset()
        {
            _itemsSessionModel.Reset();
            PlayerItems.Clear();
            PlayerItemsReadOnly.Clear();
        }
    }
}

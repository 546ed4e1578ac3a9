/*
 * Builds a pooled reward slot for one reward and fills it with data made by the matching game
 * model. The constructor captures the currency, item, shard, hero and weapon models from the game
 * context. CreateRewardIcon picks a slot type by RewardType, acquires that slot from the given
 * pools under the container, and hands it the data plus the popup id.
 */
using DalleMex.CatsApplication;
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class RewardIconModel : PixelModel<PresentationContext>
    {
        private readonly CurrencyModel _currencyModel;
        private readonly ItemModel _itemModel;
        private readonly ShardModel _shardModel;
        private readonly HeroModel _heroModel;
        private readonly WeaponModel _weaponModel;

        public RewardIconModel(GameContext gameContext)
        {
            _currencyModel = gameContext.CurrencyModel;
            _itemModel = gameContext.ItemModel;
            _shardModel = gameContext.ShardModel;
            _heroModel = gameContext.HeroModel;
            _weaponModel = gameContext.WeaponModel;
        }

        public IRewardIcon CreateRewardIcon(PoolsBehaviour pools, Transform container, Reward rewardData, Popup popupId)
        {
            IRewardIcon slot = null;
            CurrencyData currencyData;
            IHeroDataReadOnly heroData;
            ShardData shardData;
            IItemDataReadOnly itemData;
            IWeaponDataReadOnly weaponData;
            // A level of 0 is treated as 1 before any data is built.
            if (rewardData.Level == 0)
            {
                rewardData.Level = 1;
            }

            // Heroes and weapons build their data from the level and pass the amount to the slot
            // separately, while currencies, shards and items build their data from the amount. A
            // reward type with no case leaves slot null, and null is returned.
            switch (rewardData.RewardType)
            {
                case RewardType.Currencies:
                    slot = pools.Acquire<CurrencySlot>(container);
                    currencyData = _currencyModel.CreateNewCurrencyData(rewardData.GetId(), rewardData.GetAmount());
                    ((CurrencySlot)slot).SetCurrencyData(currencyData, popupId);
                    break;
                case RewardType.Heroes:
                    slot = pools.Acquire<HeroSlot>(container);
                    heroData = _heroModel.CreateNewHeroData(rewardData.GetId(), rewardData.Level);
                    ((HeroSlot)slot).SetHeroData(heroData, rewardData.GetAmount(), popupId);
                    break;
                case RewardType.Shards:
                    slot = pools.Acquire<ShardSlot>(container);
                    shardData = _shardModel.CreateNewShardData(rewardData.GetId(), rewardData.GetAmount());
                    ((ShardSlot)slot).SetShardData(shardData, popupId);
                    ((ShardSlot)slot).ShowAmountPanel();
                    break;
                case RewardType.Items:
                    slot = pools.Acquire<ItemSlot>(container);
                    itemData = _itemModel.CreateNewItemData(rewardData.GetId(), rewardData.GetAmount());
                    ((ItemSlot)slot).SetItemData(itemData, popupId, false);
                    break;
                case RewardType.Weapons:
                    slot = pools.Acquire<WeaponSlot>(container);
                    // Example: a weapon reward with level 0 creates weapon data at level 1.
                    weaponData = _weaponModel.CreateNewWeaponData(rewardData.GetId(), rewardData.Level);
                    ((WeaponSlot)slot).SetWeaponData(weaponData, rewardData.GetAmount(), popupId);
                    break;
            }

            return slot;
        }
    }
}

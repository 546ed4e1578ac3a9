/*
 * Draws one market offer in a scroll cell and handles buying it. SetData runs each time the cell
 * is reused: it sets the price button from price_type, works out the bought state from the session
 * buy count against the definition's limit, and swaps in a pooled icon that matches the reward
 * type. OnBuyClicked checks the bought flag and affordability, issues a buy command and opens a
 * rewards popup for the offer. OnDetailClicked shows a tooltip for the same reward.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Pooler;
using Shared.Utils;
using Utils;

namespace DalleMex.Presentation
{
    public class MarketItemBehaviour : Behaviour, IPoolState
    {
        public Image BoughtImage;
        public PriceButtonElement BuyButton;
        public TextMeshProUGUI CountText;
        public TextMeshProUGUI BuyCountText;
        public GameObject MultiBuyPanel;
        public Transform ItemIconContainer;
        public GameObject ContentPanel;

        private MarketRewardDefData _definition;
        private GameObject _iconGameObject;
        /// <summary>
        /// Price definition id resolved from the offer's price_id; it stays 0 for free offers.
        /// </summary>
        private int _priceId;
        private PriceType _priceType;
        private bool _isBought;
        /// <summary>
        /// Built in SetItem. Its type also tells SetItem which pooled icon to return when the cell
        /// is reused.
        /// </summary>
        private Reward _reward;
        /// <summary>
        /// The tooltip and rewards popup use this depth plus one.
        /// </summary>
        private const int MARKET_CAMERA_DEPTH = 20;
        private string _itemId;

        // Item icons
        private CurrencyIcon _currencyIcon;
        private HeroIcon _heroIcon;
        private ItemIcon _itemIcon;
        private ShardIcon _shardIcon;
        private WeaponIcon _weaponIcon;

        public void OnDetailClicked()
        {
            PresentationContext.Tooltips.ShowTooltip(_reward, MARKET_CAMERA_DEPTH + 1);
        }

        public void OnBuyClicked()
        {
            if (_isBought)
            {
                BuyButton.ShowNegativeResponse(Color.red, "Already bought...");
                return;
            }

            bool canPurchase;
            // Free offers skip the balance check; other offers rebuild the price from _priceId and
            // price_amount.
            if (_priceType == PriceType.Free)
            {
                canPurchase = true;
            }
            else
            {
                var price = Price.GetCurrencyPrice(_priceId, _definition.price_amount);
                canPurchase = GameContext.PriceModelReadOnly.CheckAmount(price);
            }

            if (!canPurchase)
            {
                BuyButton.ShowNegativeResponse(Color.red, "Not enough resources...");
                return;
            }


            // The market definition is looked up by the offer's market_id to get the def_id for
            // the command.
            var marketDefData = GameContext.DefinitionsModel.MarketsDefModel.GetDefinition(_definition.market_id);
            Reward reward = _reward;

            AddCommand(new BuyMarketItemInput()
            {
                MarketItemDefId = _definition.def_id,
                MarketDefId = marketDefData.def_id
            });

            // The popup is built from the cached reward right after the command is added, without
            // reading any result back.
            var loot = new RewardsDictionary();
            loot.AddReward(reward);
            Context.PopupModel.OpenPopup(Popup.RewardsList, new RewardsListBehaviour.RewardsListProperties()
            {
                Rewards = loot,
                ReadOnly = false,
                ShowDoubleClaim = false,
				OverrideCameraDepth = MARKET_CAMERA_DEPTH + 1 // +1 to render it above market popup
			});
        }

        public void SetData(MarketRewardData marketRewardData)
        {
            _definition = marketRewardData.MarketRewardDefData;
            CountText.text = NumberFormatter.ToFormattedAmountString(_definition.item_amount);

            // The price_type text is parsed into PriceType. For paid offers, the currency price id
            // is mapped to a price definition id, which is used both here and in OnBuyClicked.
            _priceType = _definition.price_type.ToEnum<PriceType>();
            _priceId = 0;
            if (_priceType == PriceType.Free)
            {
                BuyButton.SetText("Free");
                BuyButton.HidePrice();
            }
            else
            {
                _priceId = base.Context.GameContext.PriceModelReadOnly.GetPriceDefId(PriceType.Currencies, _definition.price_id);
                var price = Price.GetCurrencyPrice(_priceId, _definition.price_amount);

                BuyButton.SetText("Buy");
                BuyButton.DrawPrice(price);
            }

            // For example, buy_count 3 with 1 bought leaves 2 purchases, so the item stays buyable
            // and shows the multi-buy panel. buy_count 1 with 1 bought leaves 0, which locks the
            // button as "Bought 1/1".
            SetBought(marketRewardData.MarketRewardSessionData.BuyCount, _definition.buy_count);
            _itemId = _definition.item_id;
            SetItem();

            // Re-shows any content that HideContent turned off while this pooled cell sat past the
            // end of the list.
            if (ContentPanel != null)
            {
                ContentPanel.gameObject.SetActive(true);
            }
        }

        private void SetBought(int boughtTimes, int buyCount)
        {
            BuyButton.Unlock();
            _isBought = false;

            // A buy_count of 0 or less never marks the item bought, so the button stays unlocked
            // and the multi-buy panel stays visible.
            if (buyCount <= 0)
            {
                BoughtImage.gameObject.SetActive(false);
                MultiBuyPanel.gameObject.SetActive(true);
                return;
            }

            int remainingPurchases = buyCount - boughtTimes;
            _isBought = remainingPurchases == 0;
            MultiBuyPanel.gameObject.SetActive(false);
            if (_isBought)
            {
                BuyButton.Lock("Already bought...");
                BuyButton.SetText("Bought " + buyCount + "/" + buyCount);
                BuyButton.HidePrice();

                BoughtImage.gameObject.SetActive(true);
            }
            else
            {
                if (buyCount > 1)
                {
                    MultiBuyPanel.gameObject.SetActive(true);
                }

                BuyButton.Unlock();

                BoughtImage.gameObject.SetActive(false);
            }
        }

        private void SetItem()
        {
            // The previous icon is returned using the old _reward type, so this must run before
            // _reward is replaced below.
            if (_iconGameObject != null)
            {
                switch (_reward.RewardType)
                {
                    case RewardType.Currencies:
                        PresentationContext.Pools.Return(_currencyIcon);
                        break;
                    case RewardType.Heroes:
                        PresentationContext.Pools.Return(_heroIcon);
                        break;
                    case RewardType.Weapons:
                        PresentationContext.Pools.Return(_weaponIcon);
                        break;
                    case RewardType.Items:
                        PresentationContext.Pools.Return(_itemIcon);
                        break;
                    case RewardType.Shards:
                        PresentationContext.Pools.Return(_shardIcon);
                        break;
                    default:
                        Log.Error($"MarketItemBehaviour.SetItem: Type: {_reward.RewardType} is not handled");
                        break;
                }
            }

            var reward = new Reward();
            // item_type and item_id are resolved through the rewards model into a reward type id,
            // which the tooltip and rewards popup use.
            reward.RewardType = _definition.item_type.ToEnum<RewardType>();
            reward.Amount = _definition.item_amount;
            reward.TypeId = GameContext.RewardsModelReadOnly.GetRewardDefId(reward.RewardType, _definition.item_id);
            _reward = reward;
            
            
            if (reward.RewardType == RewardType.Currencies)
            {
                SetAsCurrency();
            }
            else if (reward.RewardType == RewardType.Heroes)
            {
                SetAsHero();
            }
            else if (reward.RewardType == RewardType.Weapons)
            {
                SetAsWeapon();
            }
            else if (reward.RewardType == RewardType.Items)
            {
                SetAsItem();
            }
            else if (reward.RewardType == RewardType.Shards)
            {
                SetAsShard();
            }
            else
            {
                Log.Error("Unknown MarketItemBehaviour type for: " + reward.RewardType);
            }
        }

        private void SetAsCurrency()
        {
            // A missing currency definition only logs a warning; the pooled icon is still placed,
            // but without a new sprite request.
            var currencyDefData = DefinitionsModel.CurrencyDefModel.GetDefinition(_itemId, false);
            _currencyIcon = PresentationContext.Pools.Acquire<CurrencyIcon>(ItemIconContainer);
            if (currencyDefData == null)
            {
                Log.Warning("MarketItemBehaviour: missing currency definition: [" + _itemId + "]");
            }
            else
            {
                _currencyIcon.SetSprite(currencyDefData.sprite);
            }
            _currencyIcon.transform.localPosition = Vector3.zero;
            _iconGameObject = _currencyIcon.gameObject;
        }

        private void SetAsHero()
        {
            var heroDefId = GameContext.DefinitionsModel.HeroDefModel.GetDefinition(_itemId).def_id;
            // A data object is built from the definition id only to feed the icon; weapons, items
            // and shards follow the same pattern.
            var hero = GameContext.HeroModelReadOnly.CreateNewHeroData(heroDefId, 1);

            _heroIcon = PresentationContext.Pools.Acquire<HeroIcon>(ItemIconContainer);
            _heroIcon.SetHeroData(hero, Popup.None);
            _heroIcon.transform.localPosition = Vector3.zero;
            _iconGameObject = _heroIcon.gameObject;
        }

        private void SetAsWeapon()
        {
            var weaponDefId = GameContext.DefinitionsModel.WeaponsDefModel.GetDefinition(_itemId).def_id;
            var weapon = GameContext.WeaponModelReadOnly.CreateNewWeaponData(weaponDefId, 1);

            _weaponIcon = PresentationContext.Pools.Acquire<WeaponIcon>(ItemIconContainer);
            _weaponIcon.SetWeaponData(weapon, Popup.None);
            _weaponIcon.transform.localPosition = Vector3.zero;
            _iconGameObject = _weaponIcon.gameObject;
        }

        private void SetAsItem()
        {
            var itemDefId = GameContext.DefinitionsModel.ItemDefModel.GetDefinition(_itemId).def_id;
            var item = GameContext.ItemModelReadOnly.CreateNewItemData(itemDefId, 1);

            _itemIcon = PresentationContext.Pools.Acquire<ItemIcon>(ItemIconContainer);
            _itemIcon.SetItemData(item, Popup.None);
            _itemIcon.transform.localPosition = Vector3.zero;
            _iconGameObject = _itemIcon.gameObject;
        }

        private void SetAsShard()
        {
            var shardDefId = GameContext.DefinitionsModel.ShardsDefModel.GetDefinition(_itemId).def_id;
            var shard = GameContext.ShardModelReadOnly.CreateNewShardData(shardDefId, 1);

            _shardIcon = PresentationContext.Pools.Acquire<ShardIcon>(ItemIconContainer);
            _shardIcon.SetShardData(shard, Popup.None);
            // The amount is hidden on the icon because CountText already shows item_amount.
            _shardIcon.HideAmount();
			_shardIcon.transform.localPosition = Vector3.zero;
            _iconGameObject = _shardIcon.gameObject;
        }

        /// <summary>
        /// Called for scroll cells past the data; SetData turns ContentPanel back on.
        /// </summary>
        public void HideContent()
        {
            ContentPanel.gameObject.SetActive(false);
        }

        #region IPool

        public void OnAcquiredPooler()
        {
        }

        public void OnReturnedPooler()
        {
        }

        #endregion
    }
}

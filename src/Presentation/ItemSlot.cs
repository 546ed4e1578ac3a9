/*
 * Wraps a pooled ItemIcon with an amount label and exposes the icon's type, click and notification
 * through the slot. The icon is acquired into Container on first use and reused across SetItemData
 * calls. ReturnToPool returns the icon before the slot and clears the reference, so the next use
 * acquires a new icon.
 */
using DalleMex.Game;
using DalleMex.Pooler;
using TMPro;
using UnityEngine;
using Utils;

namespace DalleMex.Presentation
{
    public class ItemSlot : Behaviour, IRewardIcon
    {
        private ItemIcon _itemIcon;

        public Transform Container;
        public TextMeshProUGUI Amount;

        /// <summary>
        /// Reads and writes the inner icon, so SetItemData must have run first. Each SetItemData
        /// call resets the type to None.
        /// </summary>
        public ItemIconType IconType { get => _itemIcon.IconType; set => _itemIcon.IconType = value; }

        public void ReturnToPool()
        {
            PresentationContext.Pools.Return(_itemIcon);
            _itemIcon = null;
            PresentationContext.Pools.Return(this);
        }

        public void SetItemData(IItemDataReadOnly itemData, Popup popup, bool selected = false, bool showRemaining = false,
            long remainingAmount = 0)
        {
            if (_itemIcon == null)
            {
                var pool = PresentationContext.Pools;
                _itemIcon = pool.Acquire<ItemIcon>(Container);
            }

            _itemIcon.SetItemData(itemData, popup, selected, showRemaining, remainingAmount);

            if (itemData == null || itemData.IsEmpty())
            {
                Amount.text = string.Empty;
            }
            else if (_itemIcon.ShowRemaining)
            {
                Amount.text = NumberFormatter.ToFormattedString(_itemIcon.RemainingAmount);
            }
            else
            {
                Amount.text = NumberFormatter.ToFormattedString(itemData.GetAmount());
            }
        }

        public void OnClicked()
        {
            EventAggregator.Trigger(new ItemIcon.OnClickedEvent
            {
                ItemData = _itemIcon.GetItemData(),
                ItemIcon = _itemIcon
            });
        }

        public void ShowNotification()
        {
            _itemIcon.ShowNotification();
        }

        GameObject IRewardIcon.gameObject => gameObject;
    }
}

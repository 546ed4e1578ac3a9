/*
 * Displays one item: its sprite, level text, selection marker and notification badge, and it
 * raises a click event that carries the item. The sprite loads asynchronously: SetItemData
 * requests it from AssetModel, and OnSpriteReady applies the sprite event that matches the item's
 * asset id. The remaining-amount settings are only stored here and are read back by ItemSlot. The
 * pool hook clears the item when the icon is returned.
 */
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Pooler;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class ItemIcon : Behaviour, IPoolState
    {
        public TextMeshProUGUI LevelText;
        public Image Icon;
        public ItemIconType IconType;
        
        private IItemDataReadOnly _itemData;

        public Popup ParentPopup { get; private set; }
        public GameObject SelectedImage;
        
        private bool _showRemaining;
        private long _remainingAmount;
        private bool _selected;

        public Image NotificationIcon;
        
        public bool IsVisible => gameObject.activeSelf;
        public bool ShowRemaining => _showRemaining;
        public long RemainingAmount => _remainingAmount;

        public void SetItemData(IItemDataReadOnly itemData, Popup parentPopup, bool selected = false, bool showRemaining = false, 
            long remainingAmount = 0)
        {
            _showRemaining = showRemaining;
            _remainingAmount = remainingAmount;
            _selected = selected;
            // Each call resets the icon type, notification and sprite, because a pooled icon can
            // still hold the previous item's state.
            IconType = ItemIconType.None;

            HideNotification();
            _itemData = itemData;
            ParentPopup = parentPopup;

            SelectedImage.SetActive(_selected);

            Icon.sprite = null;
            if (!IsEmpty())
            {
                AssetModel.RequestSprite(itemData.GetAssetId());
                // A level of 5 shows as "Lv. 5".
                LevelText.text = "Lv. " + itemData.GetLevel();
            }
        }

        public int GetItemDefId()
        {
            // Reads _itemData directly, so an item must have been set first.
            return _itemData.def_id;
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventAggregator.Register<OnSpriteReadyEvent>(OnSpriteReady, HandlerPriority.Low);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregator.Unregister<OnSpriteReadyEvent>(OnSpriteReady);
        }

        private void OnSpriteReady(OnSpriteReadyEvent evt)
        {
            // Sprite events for other assets, or events that arrive while the icon is empty, leave
            // Icon unchanged.
            if (!IsEmpty() && evt.Id == _itemData.GetAssetId())
            {
                Icon.sprite = evt.Sprite;
            }
        }

        public bool IsEmpty()
        {
            return _itemData == null || _itemData.IsEmpty();
        }

        public void OnClicked()
        {
            EventAggregator.Trigger(new OnClickedEvent
            {
                ItemData = _itemData,
                ItemIcon = this
            });
        }

        public void ShowNotification()
        {
            NotificationIcon.gameObject.SetActive(true);
        }

        public void HideNotification()
        {
            if (NotificationIcon != null)
            {
                NotificationIcon.gameObject.SetActive(false);
            }
        }

        public IItemDataReadOnly GetItemData()
        {
            return _itemData;
        }

        public void OnAcquiredPooler()
        {
        }

        public void OnReturnedPooler()
        {
            // Clearing the item makes IsEmpty true, so a late sprite event does not change a
            // returned icon.
            _itemData = null;
        }

        public struct OnClickedEvent : IEvent
        {
            public IItemDataReadOnly ItemData;
            public ItemIcon ItemIcon;
        }
    }
}

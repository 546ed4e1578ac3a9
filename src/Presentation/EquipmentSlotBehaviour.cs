/*
 * Shows one equipment slot for a hero. SetItem stores the item and hero and replays a
 * shrink-and-grow tween on the icon. It then draws the item sprite or the plus placeholder, and
 * lights a notification when a better item of this slot's type exists. OnClicked branches on the
 * stored item: an empty slot opens the item list for ItemType, and a filled slot opens the item
 * detail in the equipped state. SetItem must run before OnClicked, because the click reads
 * _itemData.
 */
using DalleMex.Common;
using DalleMex.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace DalleMex.Presentation
{
    public class EquipmentSlotBehaviour : SlotBehaviour
    {
        public Image NotificationIcon;
        public Image Icon;
        public GameObject PlusImage;
        /// <summary>
        /// Sets which items the empty-slot list offers and which best item the notification
        /// compares against.
        /// </summary>
        public ItemType ItemType;

        private IItemDataReadOnly _itemData;
        private IHeroDataReadOnly _heroData;

        public void OnClicked()
        {
            if (_itemData.IsEmpty())
            {
                var items = GameContext.ItemModelReadOnly.GetItemsByType(ItemType);

                Context.PopupModel.OpenPopup<ItemListBehaviour.OpenProperties>(Popup.ItemList, new ItemListBehaviour.OpenProperties()
                {
                    Items = items
                });
            }
            else
            {
                Context.PopupModel.OpenPopup<ItemDetailBehaviour.OpenProperties>(Popup.ItemDetail, new ItemDetailBehaviour.OpenProperties()
                {
                    ItemData = _itemData,
                    HeroData = _heroData,
                    State = ItemDetailBehaviour.State.Equipped,
                    ReadOnly = false
                });
            }
        }

        private void Draw(Sprite sprite)
        {
            PlusImage.gameObject.SetActive(false);
            Icon.gameObject.SetActive(true);

            Icon.sprite = sprite;

            // Color is a struct, so it is copied, made fully opaque and assigned back.
            var icolor = Icon.color;
            icolor.a = 1f;
            Icon.color = icolor;
        }

        private void Hide()
        {
            Icon.gameObject.SetActive(false);
            PlusImage.gameObject.SetActive(true);
        }

        public void SetItem(IItemDataReadOnly itemData, IHeroDataReadOnly heroData)
        {
            // Kills any running tween first so repeated redraws don't stack. The scale drops to
            // zero over 0.2 s, then grows back to one over 0.3 s after a 0.2 s delay.
            Icon.transform.DOKill();
            Icon.transform.DOScale(Vector3.zero, 0.2f);
            Icon.transform.DOScale(Vector3.one, 0.3f).SetDelay(0.2f);

            _itemData = itemData;
            _heroData = heroData;
            if (!itemData.IsEmpty())
            {
                Draw(AssetModel.GetSprite(itemData.GetAssetId()));
            }
            else
            {
                Hide();
            }

            NotificationIcon.gameObject.SetActive(false);
            var bestItem = GameContext.ItemModelReadOnly.GetBestItem(ItemType);
            // The notification needs a best item with a different def_id and a strictly higher
            // level. For example, best level 5 against equipped level 3 lights it, but equal
            // levels don't.
            if (bestItem != null && bestItem.def_id != itemData.def_id)
            {
                if (bestItem.GetLevel() > itemData.GetLevel())
                {
                    NotificationIcon.gameObject.SetActive(true);
                }
            }
        }
    }
}

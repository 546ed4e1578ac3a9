/*
 * Shows the details of one item in a popup: name, type, slot image and stats, with action buttons
 * chosen by the open state and a read-only flag. Sell and Upgrade open further popups. Equip and
 * Unequip broadcast an event carrying the item and then close this popup. Item change events for
 * the same item definition refresh the slot, and the popup closes once the item's amount reaches
 * zero.
 */
using DalleMex.Common;
using DalleMex.Game;
using TMPro;
using UnityEngine;
using IEvent = DalleMex.Common.IEvent;

namespace DalleMex.Presentation
{
    public class ItemDetailBehaviour : PopupBehaviour<ItemDetailBehaviour.OpenProperties>
    {
        public class OpenProperties : PopupProperties
        {
            public IItemDataReadOnly ItemData;
            public State State;
            public IHeroDataReadOnly HeroData;
            public bool ReadOnly;
            public float OverrideCameraDepth;
        }

        /// <summary>
        /// Raised when the user chooses to equip the shown item, carrying that item for listeners.
        /// </summary>
        public struct OnEquipEvent : IEvent
        {
            public IItemDataReadOnly ItemData;
        }

        public struct OnUnequipEvent : IEvent
        {
            public IItemDataReadOnly ItemData;
        }
        
        /// <summary>
        /// Selects the button set: `Equipped` offers Unequip and Upgrade, `Unequipped` offers
        /// Equip, and `Sell` offers Sell and Upgrade.
        /// </summary>
        public enum State
        {
            Equipped,
            Unequipped,
            Sell
        }

        private IItemDataReadOnly _itemData;
        private IHeroDataReadOnly _heroData;

        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI TypeText;
        public ItemSlot ItemSlot;
        public TextButtonElement UnequipButton;
        public TextButtonElement EquipButton;
        public TextButtonElement UpgradeButton;
        public TextButtonElement SellButton;
        public WeaponStatsBehaviour Stats;
        public Camera Camera;

        private State _state;
        /// <summary>
        /// The camera's depth at setup, restored whenever the popup opens without a depth override.
        /// </summary>
        private float _cameraDepth;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            PopupId = Popup.ItemDetail; 
            _state = State.Equipped;
            _cameraDepth = Camera.depth;
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventAggregatorGame.Register<ItemModel.OnItemChangedEvent>(OnItemChanged, HandlerPriority.HIGH);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregatorGame.Unregister<ItemModel.OnItemChangedEvent>(OnItemChanged);
        }        
        
        protected override void Localize()
        {
            base.Localize();
            UnequipButton.SetText("Unequip");
            EquipButton.SetText("Equip");
            UpgradeButton.SetText("Upgrade");
            SellButton.SetText("Sell");
        }

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);

            // Clears the currency display.
            ShowNoCurrencies();     // we dont want to show any currencies here
            
            _itemData = _openProperties.ItemData;
            _heroData = _openProperties.HeroData;
            // A positive override wins, and zero or less falls back to the captured default. For
            // example, an override of 0 restores the starting depth.
            Camera.depth = properties.OverrideCameraDepth > 0 ? properties.OverrideCameraDepth : _cameraDepth;

            TitleText.text = _itemData.GetName();
            TypeText.text = _itemData.GetItemType().ToString();
            ItemSlot.SetItemData(_itemData, PopupId);
            Stats.Draw(_itemData.Stats);

            _state = _openProperties.State;
            // A null result means the item has no next upgrade, which hides the Upgrade button.
            var defData = GameContext.ItemModelReadOnly.GetNextUpgrade(_itemData.def_id);
            
            if (_state == State.Sell)
            {
                SellButton.gameObject.SetActive(true);
                UnequipButton.gameObject.SetActive(false);
                EquipButton.gameObject.SetActive(false);
                UpgradeButton.gameObject.SetActive(defData != null);
            }
            else
            {
                bool isEquiped = _state == State.Equipped;
                SellButton.gameObject.SetActive(false);
                UnequipButton.gameObject.SetActive(isEquiped);
                UpgradeButton.gameObject.SetActive(isEquiped && defData != null);
                EquipButton.gameObject.SetActive(!isEquiped);
            }

            // Read-only mode is applied last so it hides every action button regardless of the
            // state chosen above.
            if (_openProperties.ReadOnly)
            {
                SellButton.gameObject.SetActive(false);
                UnequipButton.gameObject.SetActive(false);
                EquipButton.gameObject.SetActive(false);
                UpgradeButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Matches on the definition id, not an instance. After refreshing the slot with the
        /// event's data, the amount check uses the stored item reference.
        /// </summary>
        private void OnItemChanged(ItemModel.OnItemChangedEvent evt)
        {
            if (_itemData != null && _itemData.def_id == evt.itemData.def_id)
            {
                ItemSlot.SetItemData(evt.itemData, PopupId);
                if (_itemData.GetAmount() == 0)
                {
                    DeactivateView(true);
                }
            }
        }

        public void OnSellClicked()
        {
            Context.PopupModel.OpenPopup<ItemSellBehaviour.OpenProperties>(Popup.ItemSell, new ItemSellBehaviour.OpenProperties()
            {
                ItemData = _itemData
            });
        }
        
        public void OnEquipClicked()
        {
            // Uses `EventAggregator`, while the item change subscription is on
            // `EventAggregatorGame`. The popup closes right after broadcasting.
            EventAggregator.Trigger(new OnEquipEvent()
            {
                ItemData = _itemData
            });
            DeactivateView(true);
        }

        public void OnUnequipClicked()
        {
            EventAggregator.Trigger(new OnUnequipEvent()
            {
                ItemData = _itemData
            });
            DeactivateView(true);
        }

        public void OnUpgradeClicked()
        {
            Context.PopupModel.OpenPopup<ItemUpgradeBehaviour.OpenProperties>(Popup.ItemUpgrade, new ItemUpgradeBehaviour.OpenProperties()
            {
                ItemData = _itemData,
                HeroData = _heroData
            });
        }
    }
}

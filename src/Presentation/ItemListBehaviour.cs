/*
 * Runs the item list popup. When it opens, the passed items are loaded into a ScrollPanel, sorted
 * by level and drawn into the scroll view, and each cell the item scroll model updates receives
 * the item at its index. The panel is told when the popup starts activating, finishes activating
 * and starts deactivating, so it follows the popup's lifecycle. An equip event from the item
 * detail popup closes this list.
 */
using DalleMex.Common;
using DalleMex.Game;
using System.Collections.Generic;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class ItemListBehaviour : PopupBehaviour<ItemListBehaviour.OpenProperties>
    {
        #region Scene properties
        public ItemScrollModel ItemScrollModel;
        public LoopScrollRect ScrollView;
        #endregion
        private ScrollPanel<IItemDataReadOnly> _scrollPanel;
        #region Public methods
        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            PopupId = Popup.ItemList;
            ScrollView.LockedUpdate = true;
        }
        #endregion

        #region Protected methods
        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventAggregator.Register<ItemDetailBehaviour.OnEquipEvent>(OnEquipClicked, HandlerPriority.DEFAULT, false);
            ItemScrollModel.UpdateCellEvent += OnUpdateCellEvent;
        }
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregator.Unregister<ItemDetailBehaviour.OnEquipEvent>(OnEquipClicked);
            ItemScrollModel.UpdateCellEvent -= OnUpdateCellEvent;
        }

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);
            UpdateItemIcons(properties.Items);
            ShowNoCurrencies();
        }

        /// <summary>
        /// Cell contents come from the panel's sorted data at that index, not from the raw Items
        /// list, and are tagged with this popup's id.
        /// </summary>
        private void OnUpdateCellEvent(UnityEngine.Transform cell, int index)
        {
            var slot = cell.GetComponent<ItemSlot>();
            IItemDataReadOnly itemData = _scrollPanel.GetDataAtIndex(index);
            slot.SetItemData(itemData, PopupId);
        }

        private void OnEquipClicked(ItemDetailBehaviour.OnEquipEvent evt)
        {
            DeactivateView(true);
        }
        #endregion

        #region Private methods
        private void UpdateItemIcons(List<IItemDataReadOnly> Items)
        {
            // The panel is built on the first open and reused on later opens, and each open sets
            // new data, sorts it and refills the cells.
            if (_scrollPanel == null)
            {
                _scrollPanel = new ScrollPanel<IItemDataReadOnly>(false, true);
                _scrollPanel.ScrollView = ScrollView;
            }

            _scrollPanel.SetCustomData(Items);
            _scrollPanel.Sort(GameContext.ItemModelReadOnly.SortByLevel);
            _scrollPanel.RefillCells();
            _scrollPanel.OnActivateParent();
        }

        /// <summary>
        /// _scrollPanel exists here because OnActivateStarted created it. This call and the
        /// deactivation call rely on that order.
        /// </summary>
        protected override void OnActivateCompleted()
        {
            base.OnActivateCompleted();
            _scrollPanel.OnActivateParentCompleted();
        }
        protected override void OnDeactivateStarted()
        {
            base.OnDeactivateStarted();
            _scrollPanel.OnDeactivateParent();
        }
        #endregion

        #region Nested classes
        public class OpenProperties : PopupProperties
        {
            public List<IItemDataReadOnly> Items;
        }
        #endregion
    }
}

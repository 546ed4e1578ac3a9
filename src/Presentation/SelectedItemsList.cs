/*
 * Keeps a scrolling list of selected items with one entry per def_id, shown in slots with the
 * Disassemble icon. Adding an item whose def_id is already listed raises that entry's amount
 * instead of adding a new one. The ScrollPanel is created in OnActivateParent, so Count, Data and
 * the other members need that call first.
 */
using System.Collections.Generic;
using DalleMex.Game;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace DalleMex.Presentation
{
    public class SelectedItemsList : Behaviour
    {
        public LoopScrollRect ScrollView;
        public ItemScrollModel ItemScrollModel;
        private ScrollPanel<IItemDataReadOnly> _scrollPanel;
        public int Count
        {
            get { return _scrollPanel.GetAllData().Count; }
        }

        public List<IItemDataReadOnly> Data => _scrollPanel.GetAllData();

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            ItemScrollModel.UpdateCellEvent += OnUpdateCellEvent;
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            ItemScrollModel.UpdateCellEvent -= OnUpdateCellEvent;
        }

        /// <summary>
        /// Binds the cell's ItemSlot to the entry at the same index, then sets the Disassemble
        /// icon.
        /// </summary>
        private void OnUpdateCellEvent(Transform cell, int index)
        {
            var slot = cell.GetComponent<ItemSlot>();
            IItemDataReadOnly data = _scrollPanel.GetDataAtIndex(index);
            slot.SetItemData(data, Popup.None, false, false, 0L);
            slot.IconType = ItemIconType.Disassemble;
        }

        public void SortData()
        {
            _scrollPanel.Sort(GameContext.ItemModelReadOnly.SortByLevelAscending);
        }

        public void AddItemData(IItemDataReadOnly itemData, long amount, bool withRefresh)
        {
            int oldIndex = GetIndexOf(itemData);
            if (oldIndex == -1)
            {
                // A new entry is built from def_id and amount rather than stored as passed.
                var newItem = GameContext.ItemModelReadOnly.CreateNewItemData(itemData.def_id, amount);
                _scrollPanel.AddData(newItem);
                // Without withRefresh the list is neither sorted nor redrawn, so a caller adding
                // several items can sort and refill once at the end.
                if (withRefresh)
                {
                    SortData();
                    RefillCells();
                }
            }
            else
            {
                // Merging casts to ItemData to set the amount, e.g. 3 listed plus 2 added gives 5;
                // only the cells are refreshed, with no re-sort.
                var existingItem = (_scrollPanel.GetDataAtIndex(oldIndex) as ItemData);
                existingItem.SetAmount(amount + existingItem.GetAmount());
                _scrollPanel.RefreshCells();
            }
        }

        /// <summary>
        /// Linear search by def_id that returns the first match's index or -1.
        /// </summary>
        private int GetIndexOf(IItemDataReadOnly itemData)
        {
            List<IItemDataReadOnly> listDates = _scrollPanel.GetAllData();
            int index = 0;
            foreach (var data in listDates)
            {
                if (data.def_id == itemData.def_id)
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        public void RemoveItemData(IItemDataReadOnly itemData)
        {
            int index = GetIndexOf(itemData);
            if (index != -1)
            {
                var item = _scrollPanel.GetDataAtIndex(index);

                _scrollPanel.RemoveData(item);
            }

            // Cells are refilled even when the item was not in the list.
            RefillCells();
        }

        public void Clear()
        {
            _scrollPanel.Clear();
            this.RefillCells();
        }

        public void RefillCells()
        {
            _scrollPanel.RefillCells(0);
        }

        public void OnActivateParent()
        {
            // The panel is built on the first activation and reused after that.
            if (_scrollPanel == null)
            {
                _scrollPanel = new ScrollPanel<IItemDataReadOnly>(false, false);
                _scrollPanel.ScrollView = ScrollView;
            }

            _scrollPanel.OnActivateParent();

        }

        public void OnActivateParentCompleted()
        {
            _scrollPanel.OnActivateParentCompleted();
        }

        public void OnDeactivateParentCompleted()
        {

            // Allows deactivation before any activation has created the panel.
            if (_scrollPanel == null)
                return;

            _scrollPanel.OnDeactivateParent();
        }
    }
}

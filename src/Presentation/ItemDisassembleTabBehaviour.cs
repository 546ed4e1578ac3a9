/*
 * Drives the blacksmith disassemble tab. The player picks owned items and amounts, sees the loot
 * they would yield, and issues disassemble commands. The scroll panel wraps the player's own items
 * and shows those with a positive amount that match the filter type, where None matches every
 * type. Two dictionaries keyed by definition id track how much of each item is still unpicked and
 * whether it is fully picked. Picks go into SelectedItemsList, from which the preview, rewards and
 * commands are built. The parent activates before Show runs, because the dictionaries and the
 * scroll panel are created on activation.
 */
namespace DalleMex.Presentation
{
    using DalleMex.Common;
    using DalleMex.Game;
    using System;
    using System.Collections.Generic;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class ItemDisassembleTabBehaviour : TabBehaviour
    {
        public GameObject DescriptionPanel;
        public GameObject SelectedItemsPanel;
        public DissasembleFiltersBehaviour Filters;
        public TextButtonElement DissasembleButton;
        public Button PreviewButton;
        public TextMeshProUGUI Description1Text;
        public TextMeshProUGUI Description2Text;
        public ItemScrollModel ItemScrollModel;
        public LoopScrollRect ScrollView;
        public SelectedItemsList SelectedItemsList;
        private DalleMex.Game.IItemDataReadOnly _selectedItemData;
        private ScrollPanel<DalleMex.Game.IItemDataReadOnly> _scrollPanel;
        /// <summary>
        /// For each definition id, the owned amount minus the amount already placed in
        /// SelectedItemsList. An id that is missing counts as 0.
        /// </summary>
        private Dictionary<int, long> _remainingAmount;
        /// <summary>
        /// True once an item's remaining amount reaches 0, meaning all of it is picked. Cells use
        /// this to draw the selected look.
        /// </summary>
        private Dictionary<int, bool> _selectedItems;

        public override void SetParent(Behaviour parent)
        {
            base.SetParent(parent);
            this.Filters.SetParent(parent);
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventAggregator.Register<ItemIcon.OnClickedEvent>(new DalleMex.Common.EventHandler<ItemIcon.OnClickedEvent>(this.OnItemIconClicked));
            EventAggregatorGame.Register<DalleMex.Game.ItemModel.OnItemChangedEvent>(new DalleMex.Common.EventHandler<DalleMex.Game.ItemModel.OnItemChangedEvent>(this.OnItemChanged));
            EventAggregator.Register<DissasembleFiltersBehaviour.OnFilterAppliedEvent>(new DalleMex.Common.EventHandler<DissasembleFiltersBehaviour.OnFilterAppliedEvent>(this.OnFilterApplied));
            EventAggregator.Register<AmountInputBehaviour.OnAmountSelectedEvent>(new DalleMex.Common.EventHandler<AmountInputBehaviour.OnAmountSelectedEvent>(this.OnAmountSelected));
            this.ItemScrollModel.UpdateCellEvent += new LoopScrollModel.UpdateCellDelegate(this.OnUpdateCellEvent);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregator.Unregister<ItemIcon.OnClickedEvent>(new DalleMex.Common.EventHandler<ItemIcon.OnClickedEvent>(this.OnItemIconClicked));
            EventAggregatorGame.Unregister<DalleMex.Game.ItemModel.OnItemChangedEvent>(new DalleMex.Common.EventHandler<DalleMex.Game.ItemModel.OnItemChangedEvent>(this.OnItemChanged));
            EventAggregator.Unregister<DissasembleFiltersBehaviour.OnFilterAppliedEvent>(new DalleMex.Common.EventHandler<DissasembleFiltersBehaviour.OnFilterAppliedEvent>(this.OnFilterApplied));
            EventAggregator.Unregister<AmountInputBehaviour.OnAmountSelectedEvent>(new DalleMex.Common.EventHandler<AmountInputBehaviour.OnAmountSelectedEvent>(this.OnAmountSelected));
            this.ItemScrollModel.UpdateCellEvent -= new LoopScrollModel.UpdateCellDelegate(this.OnUpdateCellEvent);
        }

        private void PrepareData()
        {
            // Both dictionaries are created together on first activation and keep their contents
            // across later activations.
            if (this._selectedItems == null)
            {
                this._remainingAmount = new Dictionary<int, long>();
                this._selectedItems = new Dictionary<int, bool>();
            }
        }

        private void FilterData()
        {
            List<DalleMex.Game.IItemDataReadOnly> allData = this._scrollPanel.GetAllData();
            List<DalleMex.Game.IItemDataReadOnly> filteredData = this._scrollPanel.GetFilteredData();
            filteredData.Clear();
            using (List<DalleMex.Game.IItemDataReadOnly>.Enumerator enumerator = allData.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    DalleMex.Game.IItemDataReadOnly current = enumerator.Current;
                    // Items with zero amount are dropped, and a None filter type lets every type
                    // through.
                    if ((current.GetAmount() > 0L) && ((this.Filters.FilterType == DalleMex.Game.ItemType.None) || (this.Filters.FilterType == current.GetItemType())))
                    {
                        filteredData.Add(current);
                    }
                }
            }
        }

        public override void OnActivateParent()
        {
            base.OnActivateParent();
            this.PrepareData();
            if (this._scrollPanel == null)
            {
                // Built once, over the player's items rather than item definitions, so only owned
                // items can appear.
                this._scrollPanel = new ScrollPanel<DalleMex.Game.IItemDataReadOnly>(true, true);
                this._scrollPanel.ScrollView = this.ScrollView;
                this._scrollPanel.SetCustomData(GameContext.ItemModelReadOnly.PlayerItemsReadOnly);
            }
            this._scrollPanel.OnActivateParent();
            this.SelectedItemsList.OnActivateParent();
        }

        public override void OnActivateParentCompleted()
        {
            base.OnActivateParentCompleted();
            this._scrollPanel.OnActivateParentCompleted();
            this.SelectedItemsList.OnActivateParentCompleted();
        }

        public override void OnDeactivateParentCompleted()
        {
            if (this._scrollPanel != null)
            {
                this._scrollPanel.OnDeactivateParent();
            }
            if (this.SelectedItemsList != null)
            {
                this.SelectedItemsList.OnDeactivateParentCompleted();
            }
            base.OnDeactivateParentCompleted();
        }

        public override void Show()
        {
            base.Show();
            // Reset resets picks and the filter; then the list is filtered and sorted again, so it
            // is current even if the filter event was skipped.
            this.Reset();
            this.FilterData();
            this.SortData();
        }

        private void SetRemainingAmount(int defId, long amount)
        {
            if (this._remainingAmount.ContainsKey(defId))
            {
                // Overwrites the value for a known id and adds a new id otherwise.
                this._remainingAmount[defId] = amount;
            }
            else
            {
                this._remainingAmount.Add(defId, amount);
            }
            // Reaching 0 marks the item fully picked. Nothing here clears the flag; only
            // ResetRemainingAmout does. For example, owning 5 and picking 5 leaves 0, so the item
            // becomes selected.
            if (amount == 0L)
            {
                this.SetSelected(defId, true);
            }
        }

        /// <summary>
        /// Puts an item back to its full owned amount and unpicked state, undoing any pick for it.
        /// </summary>
        private void ResetRemainingAmout(int defId, DalleMex.Game.IItemDataReadOnly itemData)
        {
            this.SetRemainingAmount(defId, itemData.GetAmount());
            this.SetSelected(defId, false);
        }

        private void ResetAllRemainingAmount()
        {
            // Walks the full data, not just the filtered list, so hidden items are reset as well.
            List<DalleMex.Game.IItemDataReadOnly> allData = this._scrollPanel.GetAllData();
            using (List<DalleMex.Game.IItemDataReadOnly>.Enumerator enumerator = allData.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    DalleMex.Game.IItemDataReadOnly current = enumerator.Current;
                    this.ResetRemainingAmout(current.def_id, current);
                }
            }
            this._scrollPanel.RefreshCells();
        }

        private void SetSelected(int defId, bool selected)
        {
            if (this._selectedItems.ContainsKey(defId))
            {
                this._selectedItems[defId] = selected;
            }
            else
            {
                this._selectedItems.Add(defId, selected);
            }
        }

        private void Reset()
        {
            // Opens the currency panel with an empty currency list; the picks are then reset
            // before the filter and preview.
            this.ShowNoCurrencies();
            this.ResetAllRemainingAmount();
            // Clearing the filter raises its event, which filters and sorts again while the parent
            // is active.
            this.Filters.ResetFilter();
            // HidePreview also empties SelectedItemsList, matching the remaining amounts just
            // reset.
            this.HidePreview();
        }

        private void ShowNoCurrencies()
        {
            this.ShowCurrenciesFromPrice(new List<Price>());
        }

        private void ShowCurrenciesFromPrice(List<Price> priceList)
        {
            List<GameCurrency> currencies = new List<GameCurrency>();
            using (List<Price>.Enumerator enumerator = priceList.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Price current = enumerator.Current;
                    if (current.Type == PriceType.Currencies)
                    {
                        // Only entries of type Currencies are kept, and each Id is cast straight
                        // to GameCurrency.
                        currencies.Add((GameCurrency) current.Id);
                    }
                }
            }
            base.Context.PanelModel.OpenPanel(Panel.CurrenciesUI, new CurrenciesPanel.CurrenciesPanelProperties { 
                Currencies = currencies,
                Behaviour = this._parent,
                ChildAlignment = TextAnchor.UpperRight
            });
        }

        private void OnFilterApplied(DissasembleFiltersBehaviour.OnFilterAppliedEvent evt)
        {
            // Events raised while the blacksmith screen is inactive are dropped.
            if (this._parent.IsActive)
            {
                this.FilterData();
                this.SortData();
            }
        }

        private void SortData()
        {
            // Sorts by level ascending and refills from the first cell, scrolling back to the top.
            this._scrollPanel.Sort(new System.Comparison<DalleMex.Game.IItemDataReadOnly>(base.GameContext.ItemModelReadOnly.SortByLevelAscending));
            this._scrollPanel.RefillCells(0);
        }

        /// <summary>
        /// Both the blacksmith parent and this tab must be active, so a sibling tab's clicks and
        /// amount popups are ignored here.
        /// </summary>
        private bool CanProcessEvents() => 
            this._parent.IsActive && this.IsActive;

        private void OnAmountSelected(AmountInputBehaviour.OnAmountSelectedEvent evt)
        {
            if (this.CanProcessEvents())
            {
                // The chosen amount applies to _selectedItemData, which the icon click stored
                // before opening the popup.
                this.SelectAmount(evt.Amount);
            }
        }

        private void SelectAmount(long amount)
        {
            this.SelectedItemsList.AddItemData(this._selectedItemData, amount, true);
            // The first pick reveals the preview; later picks leave it open.
            if (this.SelectedItemsList.Count == 1)
            {
                this.ShowPreview();
            }
            // For example, with 5 remaining and 3 chosen, 2 remain; choosing all 5 leaves 0 and
            // marks the item selected.
            long num = this.GetRemainingAmount(this._selectedItemData.def_id) - amount;
            this.SetRemainingAmount(this._selectedItemData.def_id, num);
            this._scrollPanel.RefreshCells();
        }

        private void OnItemIconClicked(ItemIcon.OnClickedEvent evt)
        {
            if (this.CanProcessEvents() && (evt.ItemIcon.ParentPopup == Popup.None))
            {
                ItemIcon itemIcon = evt.ItemIcon;
                // The current entry is read from the item model by definition id, so its amount is
                // the live owned amount.
                DalleMex.Game.IItemDataReadOnly itemsById = GameContext.ItemModelReadOnly.GetItemsById(itemIcon.GetItemDefId());
                // Icons of type None take part in picking, while Disassemble icons are handled in
                // the branch below.
                if (itemIcon.IconType == ItemIconType.None)
                {
                    long remainingAmount = this.GetRemainingAmount(itemsById.def_id);
                    // A remaining amount of 0 means the item is fully picked, so the click undoes
                    // the pick. An id not yet in the dictionary also reads as 0 and takes this
                    // path.
                    if (remainingAmount == 0L)
                    {
                        this.ResetRemainingAmout(itemsById.def_id, itemsById);
                        this.SelectedItemsList.RemoveItemData(itemsById);
                        if (this.SelectedItemsList.Count == 0)
                        {
                            // Hiding the preview once the list is empty disables the button and
                            // shows the description again.
                            this.HidePreview();
                        }
                        this._scrollPanel.RefreshCells();
                    }
                    else
                    {
                        this._selectedItemData = itemsById;
                        // With a single unit left, no popup is needed and that unit is picked at
                        // once.
                        if (remainingAmount == 1L)
                        {
                            this.SelectAmount(1L);
                        }
                        else
                        {
                            // The popup starts at, and is capped by, the remaining amount; its
                            // answer comes back through OnAmountSelected.
                            base.Context.PopupModel.OpenPopup(Popup.AmountInput, new AmountInputBehaviour.OpenProperties { 
                                Amount = remainingAmount,
                                MaxAmount = remainingAmount
                            });
                        }
                    }
                    this.DrawRewards();
                }
                if (itemIcon.IconType == ItemIconType.Disassemble)
                {
                    // Removes the item from the pick list and restores its full remaining amount.
                    this.ResetRemainingAmout(itemsById.def_id, itemsById);
                    this.SelectedItemsList.RemoveItemData(itemsById);
                    if (this.SelectedItemsList.Count == 0)
                    {
                        this.HidePreview();
                    }
                    this._scrollPanel.RefreshCells();
                }
            }
        }

        private void ShowPreview()
        {
            this.DissasembleButton.interactable = true;
            this.PreviewButton.gameObject.SetActive(true);
            this.DescriptionPanel.gameObject.SetActive(false);
            this.SelectedItemsPanel.gameObject.SetActive(true);
        }

        private void HidePreview()
        {
            this.DissasembleButton.interactable = false;
            this.PreviewButton.gameObject.SetActive(false);
            this.DescriptionPanel.gameObject.SetActive(true);
            this.SelectedItemsPanel.gameObject.SetActive(false);
            // Emptying the list here means every path that hides the preview also drops all picks.
            this.SelectedItemsList.Clear();
        }

        private void OnItemChanged(DalleMex.Game.ItemModel.OnItemChangedEvent evt)
        {
            // Only filters and sorts; remaining amounts and picks keep their current values.
            if (this._parent.IsActive)
            {
                this.FilterData();
                this.SortData();
            }
        }

        protected override void Localize()
        {
            this.DissasembleButton.SetText("Dissasemble");
            this.Description1Text.text = "Select item to disassemble.";
            this.Description2Text.text = "Item will be permanently lost during dissasemble process";
        }

        public void OnSelectAllClicked()
        {
            // Covers the full data, including items hidden by the filter, so Select All picks
            // every owned item with something left.
            List<DalleMex.Game.IItemDataReadOnly> allData = this._scrollPanel.GetAllData();
            using (List<DalleMex.Game.IItemDataReadOnly>.Enumerator enumerator = allData.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    DalleMex.Game.IItemDataReadOnly current = enumerator.Current;
                    long remainingAmount = this.GetRemainingAmount(current.def_id);
                    if (remainingAmount > 0L)
                    {
                        // Setting 0 marks the item selected. The list then receives the whole
                        // remaining amount, so earlier partial picks are topped up.
                        this.SetRemainingAmount(current.def_id, 0L);
                        this.SelectedItemsList.AddItemData(current, remainingAmount, false);
                        if (this.SelectedItemsList.Count == 1)
                        {
                            this.ShowPreview();
                        }
                    }
                }
            }
            this._scrollPanel.RefreshCells();
            // Sorting and refilling happen once after the loop rather than per item.
            this.SelectedItemsList.SortData();
            this.SelectedItemsList.RefillCells();
            this.DrawRewards();
        }

        public void OnDisassembleClicked()
        {
            List<DalleMex.Game.IItemDataReadOnly> list = new List<DalleMex.Game.IItemDataReadOnly>();
            // Works from a copy of the selected entries while issuing commands.
            using (List<DalleMex.Game.IItemDataReadOnly>.Enumerator enumerator = this.SelectedItemsList.Data.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    DalleMex.Game.IItemDataReadOnly current = enumerator.Current;
                    list.Add(current);
                }
            }
            if (list.Count > 0)
            {
                using (List<DalleMex.Game.IItemDataReadOnly>.Enumerator enumerator2 = list.GetEnumerator())
                {
                    while (enumerator2.MoveNext())
                    {
                        DalleMex.Game.IItemDataReadOnly current2 = enumerator2.Current;
                        // One command per entry, using the amount held by that list entry.
                        ICommandInputData commandInputData = new DisassembleItemCommandInputData {
                            ItemDefId = current2.def_id,
                            Amount = current2.GetAmount()
                        };
                        this.AddCommand(commandInputData, false);
                    }
                }
                // Rewards are read from SelectedItemsList before HidePreview empties it, so this
                // order must be kept.
                this.ShowRewards(false);
                this.HidePreview();
                // Sorting refills the cells after the commands are queued.
                this.SortData();
            }
        }

        public RewardsDictionary DrawRewards()
        {
            List<Reward> list = new List<Reward>();
            RewardsDictionary dictionary = new RewardsDictionary();
            using (List<DalleMex.Game.IItemDataReadOnly>.Enumerator enumerator = this.SelectedItemsList.Data.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    DalleMex.Game.IItemDataReadOnly current = enumerator.Current;
                    // Adds the disassemble rewards of each picked entry, based on its definition
                    // id and picked amount.
                    list.AddRange(GameContext.ItemModelReadOnly.GetDissasembleRewards(current.def_id, current.GetAmount()));
                }
            }
            using (List<Reward>.Enumerator enumerator2 = list.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    Reward current = enumerator2.Current;
                    // Every reward is passed to the dictionary in order; how entries of the same
                    // type combine depends on RewardsDictionary.AddReward.
                    dictionary.AddReward(current);
                }
            }
            return dictionary;
        }

        private void ShowRewards(bool readOnly = true)
        {
            RewardsDictionary dictionary = this.DrawRewards();
            // Read-only mode is the preview titled Loot Preview; otherwise the popup is the Loot
            // Summary shown after disassembling.
            base.Context.PopupModel.OpenPopup(Popup.RewardsList, new RewardsListBehaviour.RewardsListProperties { 
                Rewards = dictionary,
                ReadOnly = readOnly,
                ShowDoubleClaim = false,
                Title = readOnly ? "Loot Preview" : "Loot Summary"
            });
        }

        public void OnPreviewClicked()
        {
            this.ShowRewards(true);
        }

        private void OnUpdateCellEvent(Transform cell, int index)
        {
            ItemSlot component = cell.GetComponent<ItemSlot>();
            DalleMex.Game.IItemDataReadOnly dataAtIndex = this._scrollPanel.GetDataAtIndex(index);
            // Passes the selected flag and the remaining amount so each cell can show how much is
            // left to pick.
            component.SetItemData(dataAtIndex, Popup.None, this.IsSelected(dataAtIndex.def_id), true, this.GetRemainingAmount(dataAtIndex.def_id));
        }

        private bool IsSelected(int defId)
        {
            // Ids never recorded count as not selected.
            if (this._selectedItems.ContainsKey(defId))
            {
                return this._selectedItems[defId];
            }
            return false;
        }

        private long GetRemainingAmount(int defId)
        {
            // Ids never recorded count as 0 remaining.
            if (this._remainingAmount.ContainsKey(defId))
            {
                return this._remainingAmount[defId];
            }
            return 0L;
        }
    }
}

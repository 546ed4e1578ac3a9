/*
 * Drives the blacksmith crafting tab: a scrolling list of every item definition, a type filter, a
 * preview of the chosen item and a craft action. When the game context is ready, one entry per
 * definition is built, stamped with the player's owned amount, and sorted by level. Showing the
 * tab resets the filter to the parent BlacksmithBehaviour's default type. The filter raises an
 * event that refills the visible list and opens a currency panel suited to that type. Clicking an
 * icon selects or deselects an item and draws its stats, price and amount limit. Crafting checks
 * the price for the entered amount, queues a craft command, and shows the expected reward.
 */
namespace DalleMex.Presentation
{
    using DalleMex.Common;
    using DalleMex.Game;
    using System.Collections.Generic;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class ItemCraftTabBehaviour : TabBehaviour
    {
        public CraftingFiltersBehaviour Filters;
        public ItemIcon ItemIcon;
        public InputFieldElement AmountInputField;
        public PriceListWidget Price;
        public TextButtonElement CraftButton;
        public WeaponStatsBehaviour Stats;
        public GameObject DescriptionPanel;
        public GameObject ItemPanel;
        public TextMeshProUGUI TitleText;
        public ItemScrollModel ItemScrollModel;
        public LoopScrollRect LoopScroll;
        /// <summary>
        /// Holds one entry per item definition in its full data and the entries matching the
        /// current filter in its filtered data; cells are drawn from the filtered list.
        /// </summary>
        private ScrollPanel<DalleMex.Game.IItemDataReadOnly> _scrollPanel;
        /// <summary>
        /// The item whose preview is open, or null when none is. Cell highlighting and the craft
        /// button both depend on it.
        /// </summary>
        private DalleMex.Game.IItemDataReadOnly _selectedItemData;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            this._selectedItemData = null;
            // The panel is built only here, so the deactivate hook null-checks it in case the tab
            // is torn down before the context was ready.
            this._scrollPanel = new ScrollPanel<DalleMex.Game.IItemDataReadOnly>(true, false);
            this._scrollPanel.ScrollView = this.LoopScroll;
            List<ItemDefData> definitions = base.GameContext.DefinitionsModel.ItemDefModel.GetDefinitions();
            using (List<ItemDefData>.Enumerator enumerator = definitions.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    ItemDefData current = enumerator.Current;
                    // Every definition gets an entry even if the player owns none, so the tab can
                    // offer items that are not yet owned.
                    DalleMex.Game.IItemDataReadOnly itemData = base.GameContext.ItemModelReadOnly.CreateNewItemData(current.def_id, 1L);
                    DalleMex.Game.IItemDataReadOnly itemsById = base.GameContext.ItemModelReadOnly.GetItemsById(current.def_id);
                    // When the player owns the item, the entry's amount is replaced by the owned
                    // amount; otherwise it keeps the amount of 1 it was created with.
                    if (!itemsById.IsEmpty())
                    {
                        ((ItemData) itemData).SetAmount(itemsById.GetAmount());
                    }
                    this._scrollPanel.AddData(itemData);
                }
            }
            // This sorts the list returned by GetAllData in place, once; later filter passes copy
            // entries in this level order.
            this._scrollPanel.GetAllData().Sort(new System.Comparison<DalleMex.Game.IItemDataReadOnly>(base.GameContext.ItemModelReadOnly.SortByLevelAscending));
        }

        public override void SetParent(Behaviour parent)
        {
            base.SetParent(parent);
            // Hands the filter both the parent, whose IsActive gates toggles, and this tab, whose
            // preview it hides on every change.
            this.Filters.SetParent(parent, this);
        }

        public override void Show()
        {
            base.Show();
            // Reset runs after base.Show, so the parent must already be set; the cast assumes the
            // parent is a BlacksmithBehaviour.
            this.Reset();
        }

        private void Reset()
        {
            // This raises a filter event with isOn true, so the list refills with the default
            // type's items before the preview is hidden.
            this.Filters.ResetFilter((this._parent as BlacksmithBehaviour).DefaultFilter);
            this.HideItemPreview();
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventAggregatorGame.Register<DalleMex.Game.ItemModel.OnItemChangedEvent>(new DalleMex.Common.EventHandler<DalleMex.Game.ItemModel.OnItemChangedEvent>(this.OnItemChanged));
            EventAggregator.Register<ItemIcon.OnClickedEvent>(new DalleMex.Common.EventHandler<ItemIcon.OnClickedEvent>(this.OnItemIconClicked));
            EventAggregator.Register<CraftingFiltersBehaviour.OnFilterAppliedEvent>(new DalleMex.Common.EventHandler<CraftingFiltersBehaviour.OnFilterAppliedEvent>(this.OnFilterApplied));
            this.AmountInputField.ValueChangedDelegateEvent += new InputFieldElement.ValueChangedDelegate(this.OnValueChanged);
            this.ItemScrollModel.UpdateCellEvent += new LoopScrollModel.UpdateCellDelegate(this.OnUpdateCellEvent);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregatorGame.Unregister<DalleMex.Game.ItemModel.OnItemChangedEvent>(new DalleMex.Common.EventHandler<DalleMex.Game.ItemModel.OnItemChangedEvent>(this.OnItemChanged));
            EventAggregator.Unregister<ItemIcon.OnClickedEvent>(new DalleMex.Common.EventHandler<ItemIcon.OnClickedEvent>(this.OnItemIconClicked));
            EventAggregator.Unregister<CraftingFiltersBehaviour.OnFilterAppliedEvent>(new DalleMex.Common.EventHandler<CraftingFiltersBehaviour.OnFilterAppliedEvent>(this.OnFilterApplied));
            this.AmountInputField.ValueChangedDelegateEvent -= new InputFieldElement.ValueChangedDelegate(this.OnValueChanged);
            this.ItemScrollModel.UpdateCellEvent -= new LoopScrollModel.UpdateCellDelegate(this.OnUpdateCellEvent);
        }

        /// <summary>
        /// Both the blacksmith parent and this tab must be active, which keeps clicks meant for the
        /// sibling disassemble tab from acting here.
        /// </summary>
        private bool CanProcessEvents() => 
            this._parent.IsActive && this.IsActive;

        private void OnValueChanged()
        {
            long longValue = this.AmountInputField.GetLongValue();
            // Redraws the price for the amount now typed in, using the price of the selected item.
            this.Price.DrawPrice(this._selectedItemData.GetCraftPrice(base.Context.GameContext.PriceModelReadOnly, longValue));
        }

        private void OnFilterApplied(CraftingFiltersBehaviour.OnFilterAppliedEvent evt)
        {
            if (this._parent.IsActive)
            {
                // Switching a filter off arrives with isOn false and is ignored here, so the
                // previous list stays on screen.
                if (evt.isOn)
                {
                    List<DalleMex.Game.IItemDataReadOnly> allData = this._scrollPanel.GetAllData();
                    List<DalleMex.Game.IItemDataReadOnly> filteredData = this._scrollPanel.GetFilteredData();
                    filteredData.Clear();
                    using (List<DalleMex.Game.IItemDataReadOnly>.Enumerator enumerator = allData.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            DalleMex.Game.IItemDataReadOnly current = enumerator.Current;
                            // Only an exact type match passes, so a None filter type would leave
                            // the list empty.
                            if (current.GetItemType() == this.Filters.FilterType)
                            {
                                filteredData.Add(current);
                            }
                        }
                    }
                    // Refills from the first cell, scrolling back to the top of the newly filtered
                    // list.
                    this._scrollPanel.RefillCells(0);
                    if ((this._parent != null) && this.CanProcessEvents())
                    {
                        // Currency id 1 is always shown. Armor, Boots and Gloves each add one more
                        // id (10, 9 and 11), and any other type shows only id 1.
                        List<Price> priceList = new List<Price> {
                            new Price {
                                Id = 1,
                                Type = PriceType.Currencies
                            }
                        };
                        DalleMex.Game.ItemType filterType = this.Filters.FilterType;
                        if (filterType == DalleMex.Game.ItemType.Armor)
                        {
                            priceList.Add(new Price {
                                Id = 10,
                                Type = PriceType.Currencies
                            });
                        }
                        else if (filterType == DalleMex.Game.ItemType.Boots)
                        {
                            priceList.Add(new Price {
                                Id = 9,
                                Type = PriceType.Currencies
                            });
                        }
                        else if (filterType == DalleMex.Game.ItemType.Gloves)
                        {
                            priceList.Add(new Price {
                                Id = 11,
                                Type = PriceType.Currencies
                            });
                        }
                        this.ShowCurrenciesFromPrice(priceList);
                    }
                }
            }
        }

        private void ShowCurrenciesFromPrice(List<Price> priceList)
        {
            // Only entries of type Currencies are kept, and each Id is cast straight to
            // GameCurrency.
            List<GameCurrency> currencies = new List<GameCurrency>();
            using (List<Price>.Enumerator enumerator = priceList.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Price current = enumerator.Current;
                    if (current.Type == PriceType.Currencies)
                    {
                        currencies.Add((GameCurrency) current.Id);
                    }
                }
            }
            // The panel is tied to the parent behaviour, the same one named in the revert event
            // sent when the parent deactivates.
            base.Context.PanelModel.OpenPanel(Panel.CurrenciesUI, new CurrenciesPanel.CurrenciesPanelProperties { 
                Currencies = currencies,
                Behaviour = this._parent,
                ChildAlignment = TextAnchor.UpperRight
            });
        }

        public override void OnActivateParentCompleted()
        {
            base.OnActivateParentCompleted();
            this._scrollPanel.OnActivateParentCompleted();
        }

        public override void OnDeactivateParent()
        {
            base.OnDeactivateParent();
            // Hands the currency display back as the blacksmith screen starts to close.
            this.RevertCurrencies();
        }

        public override void OnDeactivateParentCompleted()
        {
            // The scroll panel exists only after OnGameContextReady, hence the null check.
            if (this._scrollPanel != null)
            {
                this._scrollPanel.OnDeactivateParent();
            }
            base.OnDeactivateParentCompleted();
        }

        private void RevertCurrencies()
        {
            EventAggregator.Trigger<CurrenciesPanel.OnRevertCurrenciesEvent>(new CurrenciesPanel.OnRevertCurrenciesEvent { Behaviour = this._parent });
        }

        protected override void Localize()
        {
            this.CraftButton.SetText("Craft");
        }

        private void ShowItemPreview()
        {
            // The craft button is enabled only while a preview is open; HideItemPreview disables
            // it again.
            this.CraftButton.interactable = true;
            this.DescriptionPanel.gameObject.SetActive(false);
            this.Price.gameObject.SetActive(true);
            this.ItemPanel.gameObject.SetActive(true);
            this.TitleText.text = this._selectedItemData.GetName();
            this.ItemIcon.SetItemData(this._selectedItemData, Popup.None, false, false, 0L);
            this.Stats.Draw(this._selectedItemData.Stats);
            this.Price.DrawPrice(this._selectedItemData.GetCraftPrice(base.Context.GameContext.PriceModelReadOnly, 1L));
            List<Price> craftPrice = this._selectedItemData.GetCraftPrice(base.Context.GameContext.PriceModelReadOnly, 1L);
            // The maximum craftable amount comes from the price of one unit and bounds the amount
            // field, which then starts at 1.
            long maxAmount = GameContext.PriceModelReadOnly.GetMaxAmount(craftPrice);
            this.AmountInputField.SetMaxValue(maxAmount);
            this.AmountInputField.SetLongValue(1L);
        }

        public void HideItemPreview()
        {
            // Besides the panels, this clears the selection, so no cell stays highlighted on the
            // next redraw.
            this.CraftButton.interactable = false;
            this._selectedItemData = null;
            this.DescriptionPanel.gameObject.SetActive(true);
            this.Price.gameObject.SetActive(false);
            this.ItemPanel.gameObject.SetActive(false);
            this.Price.DrawPrice(null);
        }

        private void OnUpdateCellEvent(Transform cell, int index)
        {
            ItemSlot component = cell.GetComponent<ItemSlot>();
            DalleMex.Game.IItemDataReadOnly dataAtIndex = this._scrollPanel.GetDataAtIndex(index);
            // A cell is drawn as selected when its definition id equals the selected item's id.
            bool flag = (this._selectedItemData != null) && (dataAtIndex.def_id == this._selectedItemData.def_id);
            component.SetItemData(dataAtIndex, Popup.None, flag, false, 0L);
        }

        private void OnItemIconClicked(ItemIcon.OnClickedEvent evt)
        {
            // Icons that belong to a popup are ignored, so only list icons change the selection.
            if (this.CanProcessEvents() && (evt.ItemIcon.ParentPopup == Popup.None))
            {
                ItemIcon itemIcon = evt.ItemIcon;
                // Clicking the already selected item closes its preview, which makes each icon a
                // toggle.
                if ((this._selectedItemData != null) && (itemIcon.GetItemDefId() == this._selectedItemData.def_id))
                {
                    this.HideItemPreview();
                    this._selectedItemData = null;
                }
                else
                {
                    // The entry is looked up in the full list by definition id; GetItemData
                    // returns null when no entry matches.
                    this._selectedItemData = this.GetItemData(itemIcon.GetItemDefId());
                    this.ShowItemPreview();
                }
                // Redraws the visible cells so the highlight follows the new selection.
                this.LoopScroll.RefreshCells();
            }
        }

        private void OnItemChanged(DalleMex.Game.ItemModel.OnItemChangedEvent evt)
        {
            // The full list is searched, so amounts stay correct for entries hidden by the filter.
            // This runs even while the tab is inactive.
            List<DalleMex.Game.IItemDataReadOnly> allData = this._scrollPanel.GetAllData();
            using (List<DalleMex.Game.IItemDataReadOnly>.Enumerator enumerator = allData.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    DalleMex.Game.IItemDataReadOnly current = enumerator.Current;
                    // Each entry whose definition id matches takes the changed item's new amount.
                    if (current.def_id == evt.itemData.def_id)
                    {
                        ((ItemData) current).SetAmount(evt.itemData.GetAmount());
                    }
                }
            }
            this.LoopScroll.RefreshCells();
        }

        public void OnCraftClicked()
        {
            if (this._selectedItemData != null)
            {
                // The amount comes from the input field, which ShowItemPreview bounded by the
                // affordable maximum.
                long longValue = this.AmountInputField.GetLongValue();
                List<Price> craftPrice = this._selectedItemData.GetCraftPrice(base.Context.GameContext.PriceModelReadOnly, longValue);
                // The price is checked for the full amount, so a cost beyond what the player holds
                // goes to the negative response branch.
                if (GameContext.PriceModelReadOnly.CheckAmount(craftPrice))
                {
                    ICommandInputData commandInputData = new CraftItemCommandInputData {
                        ItemDefId = this._selectedItemData.def_id,
                        Amount = longValue
                    };
                    this.AddCommand(commandInputData, false);
                    RewardsDictionary rewards = new RewardsDictionary();
                    // The reward shown is the crafted item in the crafted amount, looked up as an
                    // Items reward id for this definition.
                    rewards.AddReward(new Reward {
                        Amount = longValue,
                        Type = RewardType.Items.ToString(),
                        TypeId = GameContext.RewardsModelReadOnly.GetRewardDefId(RewardType.Items, this._selectedItemData.DefId)
                    });
                    base.Context.PopupModel.OpenPopup(Popup.RewardsList, new RewardsListBehaviour.RewardsListProperties { 
                        Rewards = rewards,
                        ReadOnly = false,
                        ShowDoubleClaim = false
                    });
                    this.HideItemPreview();
                    this._selectedItemData = null;
                    // Refills from the top so the cells drop the highlight of the item just
                    // crafted.
                    this._scrollPanel.RefillCells(0);
                }
                else
                {
                    this.CraftButton.ShowNegativeResponse(Color.red, "Not enough resources...");
                }
            }
        }

        private DalleMex.Game.IItemDataReadOnly GetItemData(int defId)
        {
            // Linear search returning the first entry with the given definition id, or null when
            // none matches.
            List<DalleMex.Game.IItemDataReadOnly> allData = this._scrollPanel.GetAllData();
            using (List<DalleMex.Game.IItemDataReadOnly>.Enumerator enumerator = allData.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    DalleMex.Game.IItemDataReadOnly current = enumerator.Current;
                    if (current.def_id == defId)
                    {
                        return current;
                    }
                }
            }
            return null;
        }
    }
}

/*
 * Drives the squad-editing popup. On activation it copies the passed squad twice, one working copy
 * to edit and one to compare against. It then draws the slot icons, applies level-based locks and
 * asks the hero list to show the available heroes. Clicks and drags from hero icons, slot taps and
 * HeroSlots callbacks all end in FillSlot or FreeSlot, which update the working Squad and the slot
 * visuals and broadcast add or remove events; UpdatePowerAndButtons then refreshes total power and
 * the apply button. Apply only sets a flag, so the working squad is converted to SquadSlotData and
 * dispatched after deactivation completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DalleMex.Common;
using DalleMex.Game;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils;

namespace DalleMex.Presentation
{
    public class SquadSelectionBehaviour : PopupBehaviour<SquadSelectionBehaviour.ShowSquadSelectionProperties>
    {
        /// <summary>
        /// Raised after FillSlot records a hero in the working squad; SquadSlotIndex carries the
        /// slot's SlotId, not its position in SlotsList.
        /// </summary>
        public struct HeroAddedToSquad : IEvent
        {
            public int SquadSlotIndex;
            public IHeroDataReadOnly HeroData;
        }
        
        /// <summary>
        /// Handled here by RemoveHeroFromSlot, which hands the hero back to the list, clears any
        /// slot selection and frees the hero's slot.
        /// </summary>
        public struct HeroRemoveRequestedSquad : IEvent
        {
            public IHeroDataReadOnly HeroData;
        }

        /// <summary>
        /// Raised by FreeSlot only when withEvents is true, and before the slot is cleared, so
        /// SquadSlotIndex still names the slot the hero occupied.
        /// </summary>
        public struct HeroRemovedFromSquad : IEvent
        {
            public int SquadSlotIndex;
            public IHeroDataReadOnly HeroData;
        }

        /// <summary>
        /// Each id in Slots is looked up with GetSlotById and locked with Reason, ShowLockIcon and
        /// Text passed through unchanged.
        /// </summary>
        public struct LockSquadSlotsEvent : IEvent
        {
            public string Reason;
            public List<int> Slots;
            public bool ShowLockIcon;
            public string Text;
        }

        public struct UnlockSquadSlotsEvent : IEvent
        {
            public List<int> Slots;
        }

        /// <summary>
        /// Input for one opening of the popup. Squad is copied, not edited in place.
        /// AvailableHeroes must be non-null because its Count is read to decide the filter panel.
        /// SignalSquadChosen receives the result only after Apply.
        /// </summary>
        public class ShowSquadSelectionProperties : PopupProperties
        {
            public Squad Squad;
            public bool ShowSkipToggle;
            public bool HideSlotLocks;
            public bool ShowWarningText;
            public bool ShowFightText;
            public bool ReportChangeOnClose;
            public List<IHeroDataReadOnly> AvailableHeroes;
            public Signal SignalClosed;
            public Signal<SquadSlotData[], bool> SignalSquadChosen;
        }

        public TextMeshProUGUI PowerText;
            
        public TextMeshProUGUI WarningText;
        public TextButtonElement ApplyButton;
        public TextButtonElement SaveButton;
        public TextMeshProUGUI ConfirmText;
        public HeroSlots Slots;
        public Toggle SkipToggle;
        public Image CheckImage;
        public Image UneCheckImage;
        public GameObject ConfirmUnsavedChanges;
        public GameObject FilterPanel;

        private Signal<SquadSlotData[], bool> _signalSquadChosen;
        private bool _reportChangeOnClose;
        
        /// <summary>
        /// Working copy changed by every fill and free; _originalSquad stays as opened and is used
        /// by IsNewSquadDifferent and to restore on discard.
        /// </summary>
        private Squad _squad;
        private Squad _originalSquad;

        /// <summary>
        /// Empty slot the player tapped; while set, the next hero clicked in the list goes into
        /// this slot instead of the first free Hero slot.
        /// </summary>
        private SquadIconBehaviour _selectedSlot;
        private bool _isSquadEmpty;

        /// <summary>
        /// Set by OnApplyClicked and consumed in OnDeactivateCompleted, so the chosen squad is
        /// dispatched once, after the popup has finished closing.
        /// </summary>
        private bool _applyClicked;

        /// <summary>
        /// Each slot icon gets the campaign slot definition matching its SlotId once the game
        /// context exists; the unsaved-changes panel starts hidden.
        /// </summary>
        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            ConfirmUnsavedChanges.SetActive(false);
            
            foreach (SquadIconBehaviour slot in Slots.SlotsList)
            {
                slot.SetDefinition(GameContext.DefinitionsModel.CampaignDefModel.GetSquadSlotDefinition(slot.SlotId));
            }

            PopupId = Popup.SquadSelection;
        }

        /// <summary>
        /// Every registration here has a matching removal in UnregisterEvents; adding one without
        /// the other leaves a handler attached after the popup is gone.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            
            EventAggregator.Register<HeroRemoveRequestedSquad>(OnHeroRemoveRequestedSquadHandler);
            EventAggregator.Register<SquadIconBehaviour.OnClickedEvent>(OnSquadIconClicked);
            EventAggregator.Register<HeroIcon.OnClickedEvent>(OnHeroIconClicked);
            EventAggregator.Register<HeroIcon.OnEndDragEvent>(OnOnEndDragEvent);

            EventAggregator.Register<LockSquadSlotsEvent>(OnLockSquadSlots);
            EventAggregator.Register<UnlockSquadSlotsEvent>(OnUnlockSquadSlots);

            EventAggregatorGame.Register<HeroModel.OnRecalculatedEvent>(OnHeroRecalculatedHandler);
            EventAggregatorGame.Register<HeroModel.OnHeroRemovedEvent>(OnHeroRemoved);
            
            // HeroSlots can call back into FillSlot and FreeSlot, so changes it makes go through
            // the same squad bookkeeping as clicks; OnChangeEvent refreshes power and the apply
            // button.
            Slots.FreeSlotEvent += FreeSlot;
            Slots.FillSlotEvent += FillSlot;
            Slots.OnChangeEvent += UpdatePowerAndButtons;
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            
            EventAggregator.Unregister<HeroRemoveRequestedSquad>(OnHeroRemoveRequestedSquadHandler);
            EventAggregator.Unregister<SquadIconBehaviour.OnClickedEvent>(OnSquadIconClicked);
            EventAggregator.Unregister<HeroIcon.OnClickedEvent>(OnHeroIconClicked);
            EventAggregator.Unregister<HeroIcon.OnEndDragEvent>(OnOnEndDragEvent);
            
            EventAggregator.Unregister<LockSquadSlotsEvent>(OnLockSquadSlots);
            EventAggregator.Unregister<UnlockSquadSlotsEvent>(OnUnlockSquadSlots);
            
            EventAggregatorGame.Unregister<HeroModel.OnRecalculatedEvent>(OnHeroRecalculatedHandler);
            EventAggregatorGame.Unregister<HeroModel.OnHeroRemovedEvent>(OnHeroRemoved);
            
            Slots.FreeSlotEvent -= FreeSlot;
            Slots.FillSlotEvent -= FillSlot;
            Slots.OnChangeEvent -= UpdatePowerAndButtons;
        }

        /// <summary>
        /// A hero removed from the game model is cleared from its slot without raising
        /// HeroRemovedFromSquad or asking the list to re-add it.
        /// </summary>
        private void OnHeroRemoved(HeroModel.OnHeroRemovedEvent evt)
        {
            FreeSlot(evt.HeroData,false);
            UpdatePowerAndButtons();
        }

        private void OnHeroRemoveRequestedSquadHandler(HeroRemoveRequestedSquad evt)
        {
            RemoveHeroFromSlot(evt.HeroData);
        }

        /// <summary>
        /// Returns the SlotId of the first slot in SlotsList order that is empty, not locked,
        /// enabled and of the given type, or -1. Example: Hero slots 0 and 1 filled and 2 empty
        /// gives 2.
        /// </summary>
        private int GetNextFreeSlotPosition(SquadHeroType type)
        {
            foreach (SquadIconBehaviour slot in Slots.SlotsList)
            {
                if (slot.IsEmpty && !slot.IsLocked && slot.IsEnabled && slot.SquadHeroType == type)
                {
                    return slot.SlotId;
                }
            }

            return -1;
        }

        /// <summary>
        /// SquadList icons toggle membership: a hero not in the squad goes to the selected slot or
        /// the first free Hero slot, and a hero already in it is freed. Squad icons open the hero
        /// menu only for an eligible Hero slot. Clicks are ignored while the popup is inactive.
        /// </summary>
        private void OnHeroIconClicked(HeroIcon.OnClickedEvent evt)
        {
            if (!IsActive) return;
            
            if (evt.HeroIcon.Type == HeroIconType.SquadList)
            {
                // -1 means the hero is not in the working squad yet.
                int slotIndex = _squad.GetSlotId(evt.HeroIcon.HeroData.InstId);
                if (slotIndex == -1)
                {
                    int selectedPosition;
                    
                    // A pending selection wins and is cleared once used, so one slot tap places
                    // exactly one hero.
                    if (_selectedSlot != null)
                    {
                        selectedPosition = _selectedSlot.SlotId;
                        Unselect();
                    }
                    else
                    {
                        selectedPosition = GetNextFreeSlotPosition(SquadHeroType.Hero);
                    }
                    
                    // No selected slot and no free Hero slot, so the click does nothing.
                    if (selectedPosition == -1)
                    {
                        return;
                    }

                    var freeSlot = GetSlotById(selectedPosition);

                    FillSlot(evt.HeroIcon.HeroData, freeSlot);

                    UpdatePowerAndButtons();
                }
                else
                {
                    FreeSlot(evt.HeroData);
                    UpdatePowerAndButtons();
                }
            }
            else if (evt.HeroIcon.Type == HeroIconType.Squad)
            {
                // Heroes in no slot, or in locked, disabled or non-Hero slots such as FriendHero
                // slots, do not open the hero menu.
                var slot = GetSlotByHero(evt.HeroData);
                if (slot == null)
                {
                    return;
                }

                if (slot.IsLocked)
                {
                    return;
                }

                if (!slot.IsEnabled)
                {
                    return;
                }

                if (slot.SquadHeroType != SquadHeroType.Hero)
                {
                    return;
                }
                
                // Passes the working squad, so the menu sees pending edits rather than the squad
                // the popup was opened with.
                HeroMenuBehaviour.OpenProperties properties = new HeroMenuBehaviour.OpenProperties
                {
                    HeroData = evt.HeroData,
                    Squad = _squad
                };
                
                Context.PopupModel.OpenPopup(Popup.HeroMenu, properties);
            }
        }

        /// <summary>
        /// Asks the list to take the hero back, drops any slot selection, then frees the slot and
        /// refreshes the totals.
        /// </summary>
        private void RemoveHeroFromSlot(IHeroDataReadOnly heroData)
        {
            EventAggregator.Trigger(new HeroSquadListBehaviour.OnAddHeroRequestedEvent {HeroData = heroData});
            Unselect();
            FreeSlot(heroData);
            UpdatePowerAndButtons();
        }

        /// <summary>
        /// Drops from either icon kind are resolved by HeroSlots; power and the apply button are
        /// refreshed afterwards wherever the drop landed.
        /// </summary>
        private void OnOnEndDragEvent(HeroIcon.OnEndDragEvent evt)
        {
            if (!IsActive) return;
            
            if (evt.HeroIcon.Type == HeroIconType.Squad || evt.HeroIcon.Type == HeroIconType.SquadList)
            {
                Slots.OnOnEndDragHandler(evt.HeroIcon, evt.HeroIcon.HeroData, evt.EventData);
                UpdatePowerAndButtons();
            }
        }

        /// <summary>
        /// Only empty slots in the Unlocked state react. Tapping the selected slot again deselects
        /// it. Tapping another slot clears the old selection and selects the new one unless it is a
        /// FriendHero slot, disabled or locked.
        /// </summary>
        private void OnSquadIconClicked(SquadIconBehaviour.OnClickedEvent evt)
        {
            if (evt.SquadIconBehaviour.State == SlotState.Unlocked && evt.SquadIconBehaviour.IsEmpty)
            {
                if (_selectedSlot == evt.SquadIconBehaviour)
                {
                    Unselect();
                }
                else
                {
                    Unselect();
                    if (evt.SquadIconBehaviour.SquadHeroType != SquadHeroType.FriendHero
                        && evt.SquadIconBehaviour.IsEnabled && !evt.SquadIconBehaviour.IsLocked)
                    {
                        Select(evt.SquadIconBehaviour);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when no slot is selected.
        /// </summary>
        private void Unselect()
        {
            if (_selectedSlot != null)
            {
                _selectedSlot.Unselect();
                _selectedSlot = null;
            }
        }

        private void Select(SquadIconBehaviour squadIconBehaviour)
        {
            squadIconBehaviour.Select();
            _selectedSlot = squadIconBehaviour;
        }

        /// <summary>
        /// Locks each listed slot id with the event's reason, icon flag and text.
        /// </summary>
        private void OnLockSquadSlots(LockSquadSlotsEvent evt)
        {
            foreach (int slot in evt.Slots)
            {
                SquadIconBehaviour squadIconBehaviour = GetSlotById(slot);
                squadIconBehaviour.Lock(evt.Reason, evt.ShowLockIcon, evt.Text);
            }
        }

        private void OnUnlockSquadSlots(UnlockSquadSlotsEvent evt)
        {
            foreach (int slot in evt.Slots)
            {
                SquadIconBehaviour squadIconBehaviour = GetSlotById(slot);
                squadIconBehaviour.Unlock();
            }
        }

        /// <summary>
        /// The squad copies must exist before UpdateSlots and UpdatePowerAndButtons read _squad.
        /// The lock pass runs last, after the slots are drawn.
        /// </summary>
        protected override void OnActivateStarted(ShowSquadSelectionProperties properties)
        {
            base.OnActivateStarted(properties);
            
            _signalSquadChosen = properties.SignalSquadChosen;
            _reportChangeOnClose = properties.ReportChangeOnClose;
            
            SkipToggle.gameObject.SetActive(properties.ShowSkipToggle);
            WarningText.gameObject.SetActive(properties.ShowWarningText);

            if (properties.ShowFightText)
            {
                ApplyButton.SetText("Fight");
            }
            else
            {
                ApplyButton.SetText("Apply");
            }
            
            // Two separate copies, so edits to _squad leave _originalSquad as it was for change
            // detection and discard.
            _squad = new Squad(properties.Squad);
            _originalSquad = new Squad(properties.Squad);
            
            UpdateSlots();
            UpdatePowerAndButtons();
            
            EventAggregator.Trigger(new HeroSquadListBehaviour.OnHeroListShowRequestedEvent
            {
                Squad = _squad,
                AvailableHeroes = properties.AvailableHeroes
            });


            // The filter panel appears only for 8 or more heroes; for example, 7 available heroes
            // hide it.
            FilterPanel.gameObject.SetActive(properties.AvailableHeroes.Count >= 8);
            
            ShowNoCurrencies();

            // FriendHero slots are always locked with "Coming soon" and no icon. Other slots with
            // an unlock level above zero are locked while the player level is below it and
            // unlocked otherwise. HideSlotLocks blanks the reason and hides the icon but still
            // locks the slot.
            int currentLevel = GameContext.PlayerModelReadOnly.GetLevel();
            foreach (SquadIconBehaviour squadIconBehaviour in Slots.SlotsList)
            {
                if (squadIconBehaviour.SquadHeroType == SquadHeroType.FriendHero)
                {
                    squadIconBehaviour.Lock(properties.HideSlotLocks ? string.Empty : "Coming soon", false, "Coming soon");
                }
                else
                {
                    int squadSlotLevel = squadIconBehaviour.GetUnlockLevel();
                    // An unlock level of zero or less means no level gate, so that slot's lock
                    // state is left untouched.
                    if (squadSlotLevel <= 0)
                        continue;

                    // Slot id 7 uses stage wording, but its lock test is still the player level
                    // against the slot's unlock level.
                    if (squadIconBehaviour.SlotId == 7)
                    {
                        if (currentLevel < squadSlotLevel)
                        {
                            squadIconBehaviour.Lock(properties.HideSlotLocks ? string.Empty : "Unlocks at Stage 11", !properties.HideSlotLocks, "Stage 11");
                        }
                        else
                        {
                            squadIconBehaviour.Unlock();
                        }
                    }
                    else
                    {
                        if (currentLevel < squadSlotLevel)
                        {
                            // Example: unlock level 10 at player level 9 locks with "Unlocks at
                            // level 10" and label "Level 10"; at level 10 the slot unlocks.
                            squadIconBehaviour.Lock(properties.HideSlotLocks ? string.Empty : "Unlocks at level " + squadSlotLevel, !properties.HideSlotLocks, "Level " + squadSlotLevel);
                        }
                        else
                        {
                            squadIconBehaviour.Unlock();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tells the hero list that its parent popup has finished opening.
        /// </summary>
        protected override void OnActivateCompleted()
        {
            base.OnActivateCompleted();
            EventAggregator.Trigger(typeof(HeroSquadListBehaviour.OnActivateParentCompletedEvent));
        }

        /// <summary>
        /// Linear search by SlotId; returns null when no icon has that id.
        /// </summary>
        private SquadIconBehaviour GetSlotById(int slodId)
        {
            foreach (SquadIconBehaviour squadIconBehaviour in Slots.SlotsList)
            {
                if (squadIconBehaviour.SlotId == slodId) return squadIconBehaviour;
            }

            return null;
        }

        /// <summary>
        /// Records the hero in the working squad, draws it in the slot with the optional position,
        /// announces the add, then asks the list to treat the hero as placed. The slot must be a
        /// SquadIconBehaviour for its SlotId to be read.
        /// </summary>
        private void FillSlot(IHeroDataReadOnly heroData, HeroSlotBehaviour slot, Vector3? position = null)
        {
            var slotId = (slot as SquadIconBehaviour).SlotId;

            _squad.Add(heroData, slotId);
            slot.AddHeroData(heroData, PopupId, position);
            EventAggregator.Trigger(new HeroAddedToSquad{SquadSlotIndex = slotId,HeroData = heroData});
            EventAggregator.Trigger(new HeroSquadListBehaviour.OnAddHeroToSquadRequestedEvent
            {
                HeroData = heroData
            });
        }

        /// <summary>
        /// Single-argument form used by event handlers and clicks; it always raises the removal
        /// events.
        /// </summary>
        private void FreeSlot(IHeroDataReadOnly heroData)
        {
            FreeSlot(heroData, true);
        }

        /// <summary>
        /// Does nothing if no slot shows the hero. Events go out before clearing so listeners see
        /// the old slot id; then the working squad entry and the slot visual are both cleared.
        /// </summary>
        private void FreeSlot(IHeroDataReadOnly heroData, bool withEvents = true)
        {
            var slot = GetSlotByHero(heroData);
            if (slot != null)
            {
                if (withEvents)
                {
                    EventAggregator.Trigger(new HeroRemovedFromSquad{SquadSlotIndex = slot.SlotId, HeroData = heroData});
                    EventAggregator.Trigger(new HeroSquadListBehaviour.OnAddHeroRequestedEvent
                    {
                        HeroData = heroData
                    });
                }

                _squad.Remove(slot.SlotId);
                Empty(slot.SlotId);
            }
        }

        /// <summary>
        /// Clears only the first icon whose SlotId matches.
        /// </summary>
        private void Empty(int position)
        {
            foreach (SquadIconBehaviour slot in Slots.SlotsList)
            {
                if (slot.SlotId == position)
                {
                    slot.Empty();
                    break;
                }
            }
        }

        /// <summary>
        /// Redraws each slot icon from the working squad and skips squad slots with no matching
        /// icon. Used on open and after a discard restores the original squad.
        /// </summary>
        private void UpdateSlots()
        {
            foreach (SquadSlot squadSlot in _squad.SquadSlots)
            {
                SquadIconBehaviour squadIconBehaviour = GetSlotById(squadSlot.SlotDefinition.Id);
                if (squadIconBehaviour != null)
                {
                    if (squadSlot.HeroData != null)
                    {
                        squadIconBehaviour.AddHeroData(squadSlot.HeroData, PopupId);
                    }
                    else
                    {
                        squadIconBehaviour.Empty();
                    }
                }
            }
        }

        /// <summary>
        /// Sums Power over filled slots; for example, heroes with power 120 and 80 show 200. With
        /// no heroes the total is 0 and Apply is locked with a prompt. Emptiness is also stored in
        /// _isSquadEmpty.
        /// </summary>
        private void UpdatePowerAndButtons()
        {
            _isSquadEmpty = true;
            double power = 0;
            foreach (SquadSlot squadSlot in _squad.SquadSlots)
            {
                if (squadSlot.HeroData != null)
                {
                    power += squadSlot.HeroData.Power;
                    _isSquadEmpty = false;
                }
            }

            PowerText.text = NumberFormatter.ToFormattedString(power);

            if (_isSquadEmpty)
            {
                ApplyButton.Lock("Select at least one hero!");
            }
            else
            {
                ApplyButton.Unlock();
            }
        }

        /// <summary>
        /// Hero stats can change while the popup is open, so the total is refreshed, but only while
        /// active.
        /// </summary>
        private void OnHeroRecalculatedHandler(HeroModel.OnRecalculatedEvent evt)
        {
            if (!IsActive) return;
            UpdatePowerAndButtons();
        }

        /// <summary>
        /// Returns the first icon that reports holding the hero, or null.
        /// </summary>
        public SquadIconBehaviour GetSlotByHero(IHeroDataReadOnly heroData)
        {
            foreach (SquadIconBehaviour slot in Slots.SlotsList)
            {
                if (slot.HasHeroData(heroData)) return slot;
            }

            return null;
        }
        
        /// <summary>
        /// Closes through the base handler, which skips the unsaved-changes check in this class's
        /// override, so Apply never prompts.
        /// </summary>
        public void OnApplyClicked()
        {
            _applyClicked = true;
            base.OnCloseButtonClicked();
        }

        /// <summary>
        /// The flag is cleared before ApplyChanges, so a later close without Apply dispatches
        /// nothing. The hero list is told the parent is deactivating whether or not changes were
        /// applied.
        /// </summary>
        protected override void OnDeactivateCompleted()
        {
            if (_applyClicked)
            {
                _applyClicked = false;
                ApplyChanges();
            }
            EventAggregator.Trigger(typeof(HeroSquadListBehaviour.OnDeactivateParentEvent));
            base.OnDeactivateCompleted();
        }

        /// <summary>
        /// Builds one entry per squad slot in the squad's order, with the slot definition id and
        /// the hero's InstId, or 0 for an empty slot. Example: definition 3 holding hero 42 gives
        /// DefId 3, HeroInstId 42.
        /// </summary>
        private void ApplyChanges()
        {
            List<SquadSlot> squadSlots = _squad.SquadSlots;

            SquadSlotData[] squadSlotDatas = new SquadSlotData[squadSlots.Count];
            for (int index = 0; index < squadSlots.Count; index++)
            {
                squadSlotDatas[index] = new SquadSlotData
                {
                    DefId = squadSlots[index].SlotDefinition.Id,
                    HeroInstId = squadSlots[index].HeroData == null ? 0 : squadSlots[index].HeroData.InstId
                };
            }

            _signalSquadChosen.Dispatch(squadSlotDatas, SkipToggle.isOn);
        }

        public void OnApplyEmptyClicked()
        {

        }

        public void OnBgClicked()
        {

        }

        /// <summary>
        /// Shows exactly one of the two check images, matching the toggle.
        /// </summary>
        public void OnToggleClicked()
        {
            CheckImage.gameObject.SetActive(SkipToggle.isOn);
            UneCheckImage.gameObject.SetActive(!SkipToggle.isOn);
        }

        /// <summary>
        /// Prompts only when the squad changed and ReportChangeOnClose is set; otherwise it closes
        /// at once. If the edited squad is empty, Save is hidden and the text says the team needs
        /// members.
        /// </summary>
        public override void OnCloseButtonClicked()
        {
            if (IsNewSquadDifferent() && _reportChangeOnClose)
            {
                ConfirmUnsavedChanges.gameObject.SetActive(true);
                bool newSquadEmpty = IsNewSquadEmpty();
                SaveButton.gameObject.SetActive(!newSquadEmpty);
                if (newSquadEmpty)
                {
                    ConfirmText.text = "You cannot play without team members";
                }
                else
                {
                    ConfirmText.text = "Save will reset current stage";
                }
            }
            else
            {
                base.OnCloseButtonClicked();
            }
        }

        public void OnQuestionMarkClicked()
        {
        }

        public void OnConfirmUnsavedChangesCloseClicked()
        {
            CloseConfirmUnsavedChanges();
        }

        /// <summary>
        /// Hides the panel, then goes through OnApplyClicked, which closes and dispatches after
        /// deactivation.
        /// </summary>
        public void OnConfirmUnsavedChangesApplyClicked()
        {
            CloseConfirmUnsavedChanges();
            OnApplyClicked();
        }

        /// <summary>
        /// Restores a fresh copy of the original and redraws, then calls OnCloseButtonClicked. The
        /// squads now match, so it closes without prompting again.
        /// </summary>
        public void OnConfirmUnsavedChangesDiscardClicked()
        {
            CloseConfirmUnsavedChanges();
            _squad = new Squad(_originalSquad);
            UpdateSlots();
            UpdatePowerAndButtons();
            OnCloseButtonClicked();
        }

        private void CloseConfirmUnsavedChanges()
        {
            ConfirmUnsavedChanges.SetActive(false);
        }

        /// <summary>
        /// Compares HeroData references at the same index, so both copies must keep the same slot
        /// order; the loop count comes from _originalSquad.
        /// </summary>
        private bool IsNewSquadDifferent()
        {
            for (int i = 0; i < _originalSquad.SquadSlots.Count; i++)
            {
                if (_originalSquad.SquadSlots[i].HeroData != _squad.SquadSlots[i].HeroData)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when no slot holds a hero, including an empty slot list.
        /// </summary>
        private bool IsNewSquadEmpty()
        {
            bool squadEmpty = true;
            foreach (var squadSlot in _squad.SquadSlots)
            {
                if(squadSlot.HeroData != null)
                {
                    squadEmpty = false;
                }
            }
            return squadEmpty;
        }
    }
}

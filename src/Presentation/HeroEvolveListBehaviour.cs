/*
 * Lets the player pick heroes for evolving from a scrolling list, up to a maximum count. On
 * activation it copies the caller's selection and fills and sorts the scroll panel, and each
 * recycled cell is drawn from that copy. Icon clicks toggle heroes in the copy and update the
 * count text. Pressing the select button publishes the copy in an event and closes the popup, so
 * the caller's own selection object is never edited here.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using DalleMex.Common;
using DalleMex.Game;

namespace DalleMex.Presentation {

public class HeroEvolveListBehaviour : PopupBehaviour<HeroEvolveListBehaviour.OpenProperties> {
    public TextMeshProUGUI AmountText;
    public HeroScrollModel HeroScrollModel;
    public LoopScrollRect ScrollView;

    private int _maxAmount;
    /// <summary>
    /// Private copy of the caller's selection. Clicks edit it, and only OnSelectedButtonClicked
    /// hands it out.
    /// </summary>
    private SelectedEvolveHeroes _selectedHeroesList;
    
    private ScrollPanel<IHeroDataReadOnly> _scrollPanel;

    public class OpenProperties : PopupProperties {
        public List<IHeroDataReadOnly> Heroes;
        public SelectedEvolveHeroes SelectedHeroes;
        public int MaxAmount;
        public bool IsSameHeroes;
    }

    public override void OnGameContextReady() {
        base.OnGameContextReady();

        PopupId = Popup.HeroEvolveList;

        _scrollPanel = new ScrollPanel<IHeroDataReadOnly>(false, false) {
            ScrollView = ScrollView
        };
    }

    protected override void RegisterEvents() {
        base.RegisterEvents();

        EventAggregator.Register<HeroIcon.OnClickedEvent>(OnHeroIconClicked);

        HeroScrollModel.UpdateCellEvent += OnUpdateCellEvent;
    }

    protected override void UnregisterEvents() {
        base.UnregisterEvents();

        EventAggregator.Unregister<HeroIcon.OnClickedEvent>(OnHeroIconClicked);

        HeroScrollModel.UpdateCellEvent -= OnUpdateCellEvent;
    }

    protected override void OnActivateStarted(OpenProperties properties) {
        base.OnActivateStarted(properties);

        _maxAmount = properties.MaxAmount;

        UpdateData(properties.Heroes, properties.SelectedHeroes);
        ShowNoCurrencies();
        
        // Cells are refilled from index 0 only after the data has been added and sorted.
        _scrollPanel.RefillCells(0);
        _scrollPanel.OnActivateParent();
    }

    protected override void OnActivateCompleted() {
        base.OnActivateCompleted();

        _scrollPanel.OnActivateParentCompleted();
    }

    protected override void OnDeactivateStarted() {
        base.OnDeactivateStarted();
        
        // Clearing the panel data on close keeps the next activation from adding the same heroes a
        // second time.
        _scrollPanel.Clear();
        _scrollPanel.OnDeactivateParent();
    }

    private void UpdateData(List<IHeroDataReadOnly> heroesList, SelectedEvolveHeroes selectedHeroesList) {
        _selectedHeroesList = selectedHeroesList.CreateCopy();

        foreach (IHeroDataReadOnly heroData in heroesList) {
            _scrollPanel.AddData(heroData);
        }
        
        _scrollPanel.Sort(GameContext.HeroModelReadOnly.SortByLevel);

        // Shows the number selected over the maximum; for example, 2 selected with a MaxAmount of
        // 3 reads "2/3".
        AmountText.text = selectedHeroesList.NumberOfSelected + "/" + _maxAmount;
    }

    private void OnUpdateCellEvent(Transform cell, int index) {
        // Cells are reused as the list scrolls, so each one is fully reset with the hero at its
        // index and its selected state from the copy.
        HeroIcon icon = cell.GetComponent<HeroIcon>();
        IHeroDataReadOnly data = _scrollPanel.GetDataAtIndex(index);

        bool isSelected = _selectedHeroesList.IsHeroSelected(data.InstId);
        
        icon.SetHeroData(data, PopupId, isSelected, data.IsLockedForEvolve);
        icon.Type = HeroIconType.Evolve;
    }
    
    private void OnHeroIconClicked(HeroIcon.OnClickedEvent evt) {
        if (!IsActive){
            return;
        }
            
        // Only evolve-type icons toggle. A locked hero shows its lock reason, and a new hero is
        // added only while fewer than MaxAmount are selected, so a click at the limit does
        // nothing.
        if (evt.HeroIcon.Type == HeroIconType.Evolve) {

            if (!evt.HeroIcon.HeroData.IsLockedForEvolve) {
                int heroInstId = evt.HeroIcon.GetHeroInstId();

                if (_selectedHeroesList.IsHeroSelected(heroInstId)) {
                    _selectedHeroesList.RemoveFromSelected(heroInstId);
                    evt.HeroIcon.SetUnselected();
                } else if (_selectedHeroesList.NumberOfSelected < _maxAmount) {
                    _selectedHeroesList.AddToSelected(heroInstId);
                    evt.HeroIcon.SetSelected();
                }
            } else {
                evt.HeroIcon.ShowLockReason();
            }
        }

        // The count text is rewritten after any click while the popup is active, even one that
        // changed nothing.
        AmountText.text = _selectedHeroesList.NumberOfSelected + "/" + _maxAmount;
    }

    public void OnSelectedButtonClicked() {
        EventAggregator.Trigger(new OnEvolveHeroesSelectedEvent() {
            SelectedHeroes = _selectedHeroesList,
            IsSameHeroes = _openProperties.IsSameHeroes
        });

        // The event carries this instance itself. The field is cleared so the popup keeps no
        // reference to it after closing.
        _selectedHeroesList = null;

        DeactivateView(true);
    }

    public struct OnEvolveHeroesSelectedEvent : IEvent {
        public SelectedEvolveHeroes SelectedHeroes;
        public bool IsSameHeroes;
    }
}
}

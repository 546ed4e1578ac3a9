/*
 * Drives the hero detail popup. On activation it stores the hero list, the origin state and the
 * read-only flag, and sets the camera depth. ShowHero then fills in the name, stars, level, tabs,
 * element styling and animated hero, and decides whether the next and previous arrows appear. The
 * arrows step through the sorted list by asking the hero model for neighbouring hero ids, where 0
 * means there is no neighbour, and then call ShowHero again. Model and icon events from shared
 * aggregators redraw the level, stars or animation, or open item and weapon detail popups.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using DalleMex.Common;
using DalleMex.Game;

namespace DalleMex.Presentation {
public class HeroDetailBehaviour : PopupBehaviour<HeroDetailBehaviour.OpenProperties> {
    /// <summary>
    /// Fetched from the same GameObject in OnGameContextReady; ShowHero uses it to draw the element
    /// colours and images.
    /// </summary>
    private HeroDetailElementBehaviour HeroDetailElementBehaviour;

    public Button NextButton;
    public Button PrevButton;
    public HeroUIContainer HeroUIContainer;
    public TextMeshProUGUI HeroNameText;
    public Image HeroImage;
    public Image ProfessionImage;
    public TextMeshProUGUI LevelText;
    public TextMeshProUGUI MaxLevelText;
    public StarsBehaviour Stars;
    public TabsElement TabsElement;
    public HeroTabButtonElement EquipmentTabButton;
    public HeroLockBehaviour HeroLockBehaviour;
    
    public GameObject ButtonsPanel;
    
    public Canvas Canvas;
    public Camera Camera;
    
    /// <summary>
    /// Where the popup was opened from. Only FromHeroes and FromSquad show the arrows, lock control
    /// and buttons panel, and FromShard forces the tabs into read-only drawing.
    /// </summary>
    public State OpenedFrom { get; private set; }
    public bool ReadOnly { get; private set; }

    private IHeroDataReadOnly _heroData;
    /// <summary>
    /// Instance ids of the neighbouring heroes in _sortedHeroes, with 0 meaning there is none. They
    /// are recomputed only when the popup was opened from the hero list or the squad.
    /// </summary>
    private int _nextHero;
    private int _prevHero; 
    private List<IHeroDataReadOnly> _sortedHeroes;
    /// <summary>
    /// Camera depth captured once at context-ready and restored on each activation that gives no
    /// positive override.
    /// </summary>
    private float _cameraDepth;

    public class OpenProperties : PopupProperties {
        public IHeroDataReadOnly HeroData;
        public List<IHeroDataReadOnly> SortedHeroes;
        public State State;
        public bool ReadOnly;
        public float OverrideCameraDepth;
    }

    public override void OnGameContextReady() {
        base.OnGameContextReady();
        
        PopupId = Popup.HeroDetail;
        
        TabsElement.SetParent(this);

        _cameraDepth = Camera.depth;
        
        HeroDetailElementBehaviour = GetComponent<HeroDetailElementBehaviour>();
    }

    protected override void RegisterEvents() {
        base.RegisterEvents();
        
        EventAggregator.Register<OnSpriteReadyEvent>(OnSpriteReady);
        EventAggregatorGame.Register<HeroModel.OnRecalculatedEvent>(OnHeroRecalculated);
        EventAggregatorGame.Register<HeroModel.OnEquipWeaponEvent>(OnWeaponEquipped);
        EventAggregatorGame.Register<HeroModel.OnUnEquipWeaponEvent>(OnWeaponUnequipped);

        EventAggregator.Register<ItemIcon.OnClickedEvent>(OnItemIconClicked);
        EventAggregator.Register<WeaponIcon.OnClickedEvent>(OnWeaponIconClicked);   
    }

    protected override void UnregisterEvents() {
        base.UnregisterEvents();
        
        EventAggregator.Unregister<OnSpriteReadyEvent>(OnSpriteReady);
        EventAggregatorGame.Unregister<HeroModel.OnRecalculatedEvent>(OnHeroRecalculated);
        EventAggregatorGame.Unregister<HeroModel.OnEquipWeaponEvent>(OnWeaponEquipped);
        EventAggregatorGame.Unregister<HeroModel.OnUnEquipWeaponEvent>(OnWeaponUnequipped);

        EventAggregator.Unregister<ItemIcon.OnClickedEvent>(OnItemIconClicked);
        EventAggregator.Unregister<WeaponIcon.OnClickedEvent>(OnWeaponIconClicked);
    }

    private void OnItemIconClicked(ItemIcon.OnClickedEvent evt){
        // Events come through a shared aggregator, so clicks are ignored unless this popup is
        // active. Only icons that belong to the item list open an item detail popup, as unequipped
        // and editable.
        if(!IsActive){
            return;
        }

        if(evt.ItemIcon.ParentPopup == Popup.ItemList){
            Context.PopupModel.OpenPopup<ItemDetailBehaviour.OpenProperties>(Popup.ItemDetail, new ItemDetailBehaviour.OpenProperties() {ItemData = evt.ItemData, State = ItemDetailBehaviour.State.Unequipped, ReadOnly = false});
        }
    }

    private void OnWeaponIconClicked(WeaponIcon.OnClickedEvent evt){
        if(!IsActive){
            return;
        }

        if (evt.WeaponIcon.ParentPopup == Popup.WeaponList){
            // The weapon is looked up again by instance id from the weapon model instead of being
            // taken from the event.
            IWeaponDataReadOnly weaponData = GameContext.WeaponModelReadOnly.GetWeapon(evt.WeaponIcon.GetWeaponInstId());
            Context.PopupModel.OpenPopup<WeaponDetailBehaviour.OpenProperties>(Popup.WeaponDetail, new WeaponDetailBehaviour.OpenProperties() { WeaponData = weaponData, State = WeaponDetailBehaviour.State.Unequipped, ReadOnly = false });
        }
    }

    private void OnHeroRecalculated(HeroModel.OnRecalculatedEvent evt) {
        if (!IsActive) {
            return;
        }
        
        // A recalculation can change both the level and the stars, so both are redrawn from the
        // current hero.
        DrawLevel();
        
        Stars.ShowStars(_heroData.GetStars());
    }
    
    private void OnSpriteReady(OnSpriteReadyEvent evt) {
        // Sprites arrive through an event and are applied only if the id matches the asset id of
        // the hero shown at that moment, so a sprite for a hero no longer shown is dropped.
        if (_heroData != null && evt.Id == _heroData.GetAssetId()) {
            HeroImage.sprite = evt.Sprite;
        }
    }

    protected override void OnDeactivateStarted() {
        base.OnDeactivateStarted();

        // Every tab is told that the popup is closing, whether or not it is the visible tab.
        for(int i = 0; i < TabsElement.Tabs.Length; i++){
            TabsElement.Tabs[i].OnDeactivateParent();
        }
    }

    protected override void OnActivateStarted(OpenProperties properties) {
        base.OnActivateStarted(properties);

        _sortedHeroes = properties.SortedHeroes;
        OpenedFrom = properties.State;
        ReadOnly = properties.ReadOnly;

        // A positive override wins, and 0 or less falls back to the saved depth. For example, an
        // override of 0 with a saved depth of 5 gives a depth of 5.
        Camera.depth = properties.OverrideCameraDepth > 0 ? properties.OverrideCameraDepth : _cameraDepth;

        // Tabs are activated and the hero is drawn before tab 0 is selected, so the first tab
        // opens with the new hero's data.
        TabsElement.OnActivateParent();
        ShowHero(properties.HeroData);
        TabsElement.OnTabClicked(0);
    }

    private void OnWeaponEquipped(HeroModel.OnEquipWeaponEvent evt) {
        UpdateHeroAnimation();
    }

    private void OnWeaponUnequipped(HeroModel.OnUnEquipWeaponEvent evt) {
        UpdateHeroAnimation();
    }

    private void ShowHero(IHeroDataReadOnly HeroData) {
        _heroData = HeroData;
        
        HeroNameText.text = HeroData.GetName();

        int stars = HeroData.GetStars();
        
        Stars.ShowStars(stars);

        HeroLockBehaviour.SetData(_heroData);

        // Read-only drawing applies when the opener asks for it and also whenever the popup was
        // opened from a shard.
        bool isReadOnly = ReadOnly || OpenedFrom == State.FromShard;

        foreach (HeroTabBehaviour tabElement in TabsElement.Tabs) {
            // Each tab is switched on for its Draw call and then returned to its previous active
            // state, so hidden tabs also receive the new hero without becoming visible.
            bool tabActive = tabElement.gameObject.activeSelf;
            tabElement.gameObject.SetActive(true);

            tabElement.Draw(HeroData, isReadOnly);

            if (!tabActive) {
                tabElement.gameObject.SetActive(false);
            }
        }

        DrawLevel();
        
        ProfessionImage.sprite = AssetModel.GetSprite(_heroData.GetProfessionIcon());
        
        HeroDetailElementBehaviour.DrawHeroElement(_heroData.GetElement(), _heroData.GetElementIcon(ElementIconType.Full));
        
        UpdateHeroAnimation();
        
        // Control arrows
        if (OpenedFrom == State.FromHeroes || OpenedFrom == State.FromSquad) {
            // Neighbours come from the hero model searching the sorted list passed at open time.
            // The lock control is shown only in these browsing modes.
            _nextHero = GameContext.HeroModelReadOnly.GetNextHeroId(HeroData, _sortedHeroes);
            _prevHero = GameContext.HeroModelReadOnly.GetPrevHeroId(HeroData, _sortedHeroes);
            
            NextButton.gameObject.SetActive(true);
            PrevButton.gameObject.SetActive(true);

            ButtonsPanel.gameObject.SetActive(true);

            HeroLockBehaviour.Show();
        } else {
            NextButton.gameObject.SetActive(false);
            PrevButton.gameObject.SetActive(false);

            ButtonsPanel.gameObject.SetActive(false);

            HeroLockBehaviour.Hide();
        }

        // Runs last because it may hide the arrows shown just above again, for example for a fake
        // hero.
        InvalidateButtons();
    }

    private void DrawLevel() {
        // With a max level of 60 and a level of 12, the texts read "Lv. 12" and "/60".
        MaxLevelText.text = "/" + _heroData.MaxLevel;
        LevelText.text = "Lv. " + _heroData.GetLevel();
    }

    private void UpdateHeroAnimation() {
        HeroUIContainer.ShowHero(_heroData);
    }

    private void InvalidateButtons() {
        // An id of 0 marks that there is no neighbour, so that arrow stays visible but cannot be
        // clicked while browsing.
        NextButton.interactable = _nextHero != 0;
        PrevButton.interactable = _prevHero != 0;

        // A missing or fake hero hides both arrows and the equipment tab button. Otherwise the
        // arrows reappear only in browsing modes, and the equipment tab is always shown.
        if (_heroData == null || _heroData.IsFake()) {
            NextButton.gameObject.SetActive(false);
            PrevButton.gameObject.SetActive(false);
            EquipmentTabButton.gameObject.SetActive(false);
        } else {
            if (OpenedFrom == State.FromHeroes || OpenedFrom == State.FromSquad) {
                NextButton.gameObject.SetActive(true);
                PrevButton.gameObject.SetActive(true);
            }
            
            EquipmentTabButton.gameObject.SetActive(true);
            Stars.ShowStars(_heroData.GetStars());
        }
    }
    
    public void OnNextClicked() {
        // Matches the interactable rule in InvalidateButtons. The hero is fetched by id and the
        // whole view is redrawn through ShowHero.
        if (_nextHero == 0) {
            return;
        }
        
        IHeroDataReadOnly data = GameContext.HeroModelReadOnly.GetHero(_nextHero, true);
        ShowHero(data);
    }

    public void OnPrevClicked() {
        if (_prevHero == 0) {
            return;
        }
        
        IHeroDataReadOnly data = GameContext.HeroModelReadOnly.GetHero(_prevHero, true);
        ShowHero(data);
    }

    public void OnHeroClicked() {
        HeroUIContainer.PlayBasicAttack();
    }

    public enum State {
        FromHeroes,
        FromShard,
        FromSquad
    }
}
}

/*
 * Shows received heroes one at a time inside the new-heroes popup. ActivateWith stores the full
 * hero list and the grouped list to step through, scales the panel in and draws index 0. Next
 * advances through the grouped list until the last hero, where Claim replaces Next. The hero
 * portrait arrives asynchronously through sprite-ready events, which are applied only while the
 * panel is active. Deactivate scales the panel out, then closes the NewHeroes popup and, when more
 * than one hero was received, opens the summary popup with the full list.
 */
using System.Collections.Generic;
using DG.Tweening;
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Presentation;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DalleMex.Presentation
{
    public class HeroReceivedBehaviour : Behaviour
    {
        public Image HeroImage;
        public Image ElementIcon;
        public Image ProfessionIcon;
        public StarsBehaviour Stars;
        public InfoTabBehaviour InfoTabBehaviour;
        public HeroUIContainer HeroUIContainer;
        public TextMeshProUGUI Name;
        public TextMeshProUGUI Counter;
        public Button ClaimButton;
        public Button NextButton;
        public TextMeshProUGUI LevelText;
        public TextMeshProUGUI MaxLevelText;
        public HeroDetailElementBehaviour HeroDetailElementBehaviour;

        /// <summary>
        /// Every hero received; this list, not the grouped one, is passed to the summary popup
        /// after claiming.
        /// </summary>
        private List<IHeroDataReadOnly> _heroData;
        /// <summary>
        /// The subset that is actually paged through; DrawHero and OnNextClicked index into it.
        /// </summary>
        private List<IHeroDataReadOnly> _groupedList;
        private SummonType _currentSummonType;
        private int _currentHeroIndex;
        private Popup _parentPopup;
        private bool _showCount;
        private bool _isActive;

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventAggregator.Register<OnSpriteReadyEvent>(OnSpriteReady);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregator.Unregister<OnSpriteReadyEvent>(OnSpriteReady);
        }

        public void ActivateWith(List<IHeroDataReadOnly> heroData, List<IHeroDataReadOnly> groupedList, SummonType currentSummonType, bool showCount, Popup parentPopup)
        {
            gameObject.SetActive(true);
            _heroData = heroData;
            _groupedList = groupedList;
            _parentPopup = parentPopup;
            _currentSummonType = currentSummonType;
            _showCount = showCount;
            _isActive = true;

            // Starts at 1% scale and grows to full size over 0.2 s after a 0.1 s delay.
            transform.localScale = Vector3.one*0.01f;
            transform.DOScale(1, 0.2f).SetDelay(0.1f);
            // The buttons are reset here because DrawHero only switches to Claim on the last hero
            // and never switches back.
            ClaimButton.gameObject.SetActive(false);
            NextButton.gameObject.SetActive(true);
            DrawHero(0);
        }

        private void DrawHero(int index)
        {
            _currentHeroIndex = index;
            var heroData = _groupedList[_currentHeroIndex];
            ElementIcon.sprite = AssetModel.GetSprite(heroData.GetElementIcon(ElementIconType.Full));
            ProfessionIcon.sprite = AssetModel.GetSprite(heroData.GetProfessionIcon());
            Name.text = heroData.GetName();
            // The portrait is requested rather than read directly; OnSpriteReady assigns it once
            // it is loaded.
            AssetModel.RequestSprite(heroData.GetAssetId());

            if (this.PresentationContext.HeroDetailRenderBehaviour != null)
            {
                this.PresentationContext.HeroDetailRenderBehaviour.ShowHero(heroData);
            }

            int rarity = heroData.GetStars();
            Stars.ShowStars(rarity);
            UpdateHeroAnimation(heroData);
            InfoTabBehaviour.Draw(heroData,true);
            // The counter is hidden for a single hero or when counting is off; otherwise, for
            // example, index 2 of 5 reads 3/5.
            if (_groupedList.Count == 1 || !_showCount)
            {
                Counter.gameObject.SetActive(false);
            }
            else
            {
                Counter.gameObject.SetActive(true);
                Counter.text = (index + 1) + "/" + _groupedList.Count;
            }


            // Example: with 3 grouped heroes, indices 0 and 1 leave Next visible and index 2 swaps
            // it for Claim.
            if (_groupedList.Count == 1 || _currentHeroIndex == _groupedList.Count - 1)
            {
                ClaimButton.gameObject.SetActive(true);
                NextButton.gameObject.SetActive(false);
            }
            MaxLevelText.text = "/" + heroData.MaxLevel;
            LevelText.text = "Lv. " + heroData.GetLevel();

            HeroDetailElementBehaviour.DrawHeroElement(heroData.GetElement(), heroData.GetElementIcon(ElementIconType.Full));
        }

        private void UpdateHeroAnimation(IHeroDataReadOnly heroData)
        {
            HeroUIContainer.ShowHero(heroData);
        }

        private void OnSpriteReady(OnSpriteReadyEvent evt)
        {
            // Ignores sprites that arrive after the panel has finished deactivating.
            if (!_isActive)
                return;

            if (_groupedList != null && _groupedList.Count > 0)
            {
                foreach (var heroData in _groupedList)
                {
                    if (heroData != null)
                    {
                        // The sprite is matched against the asset id of every hero in the grouped
                        // list.
                        if (evt.Id == heroData.GetAssetId())
                        {
                            HeroImage.sprite = evt.Sprite;
                        }
                    }
                }
            }
        }

        public void Deactivate()
        {
            // Scales down to 0.1% over 0.2 s after a 0.1 s delay; the cleanup waits for the tween
            // to finish.
            transform.DOScale(0.001f, 0.2f).SetDelay(0.1f).OnComplete(OnDeactivateCompleted);
        }

        void OnDeactivateCompleted()
        {
            gameObject.SetActive(false);
            _isActive = false;
            // The parent popup is closed before the summary opens; with a single received hero the
            // flow ends here with no summary.
            Context.PopupModel.ClosePopup(Popup.NewHeroes);

            if (_heroData.Count > 1)
            {
                Context.PopupModel.OpenPopup<SummaryBehaviour.OpenProperties>(Popup.SummaryHeroes, new SummaryBehaviour.OpenProperties() { Heroes = _heroData, SummonType = _currentSummonType, ParentPopup = _parentPopup});
            }
        }

        public void OnNextClicked()
        {
            // The guard keeps a click on the last hero from indexing past the end of the grouped
            // list.
            if (_currentHeroIndex < _groupedList.Count - 1)
            {
                DrawHero(++_currentHeroIndex);
            }
        }
    }
}

/*
 * Displays one hero, or an empty slot, as a pooled icon that can be clicked and dragged.
 * SetHeroData is the entry point: it resets the icon type, selection and lock state. It then
 * either shows the plus placeholder or fills in level, frame, element background, profession and
 * stars from the hero data and the element definitions. The portrait arrives asynchronously:
 * SetHeroData clears it and requests it, and OnSpriteReady fills it in when a matching sprite
 * event comes back. Level-up and evolve events refresh the level text and stars for the same
 * instance id, and clicks and finished drags are published as OnClickedEvent and OnEndDragEvent
 * for the owning screen.
 */
using DalleMex.Common;
using DalleMex.Game;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils;

namespace DalleMex.Presentation
{
    public class HeroIcon : ContentContainer
    {
        public TextMeshProUGUI Level;
        public Image PlusImage;
        public GameObject LevelPanel;
        public GameObject LockedPanel;
        public GameObject SelectedImage;
        public Image Icon;
        public Image ElementImage;
        public Image ElementSlotImage;
        public Image NotificationIcon;
        public Image ProfessionIcon;
        public Image FrameImage;
        public StarsBehaviour Stars;

        /// <summary>
        /// Every SetHeroData call resets this to Generic, so a caller that needs another type must
        /// set it after binding.
        /// </summary>
        public HeroIconType Type;

        private IHeroDataReadOnly _heroData;
        public GameObject ContentContainer;
        /// <summary>
        /// Set by Lock and cleared by Unlock; it blocks dragging even when the lock panel is not
        /// shown.
        /// </summary>
        private bool _slotLocked;

        /// <summary>
        /// Must be set true by the owner before CanDrag allows a drag; it is cleared again when the
        /// icon returns to the pool.
        /// </summary>
        public bool Draggable;
        
        public Popup ParentPopup { get; private set; }
        public IHeroDataReadOnly HeroData => _heroData;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            // Every icon starts without the selection highlight.
            SetUnselected();
        }
    
        /// <summary>
        /// Binds a hero to the icon, or an empty slot when the data is null or has a blank DefId.
        /// slotLocked takes precedence over heroLocked: a locked slot calls Lock(false), which
        /// marks the icon locked for dragging without turning the lock panel on, and only a locked
        /// hero turns the panel on.
        /// </summary>
        public void SetHeroData(IHeroDataReadOnly heroData, Popup parentPopup, bool heroSelected = false, bool heroLocked = false, bool slotLocked = false)
        {
            Type = HeroIconType.Generic;
            ParentPopup = parentPopup;
            gameObject.SetActive(true);
            _heroData = heroData;
            Content = _heroData;
            // Cleared on each bind because icons are reused from pools; owners call
            // ShowNotification afterwards when a badge is wanted.
            HideNotification();
            if (heroSelected)
            {
                SetSelected();
            }
            else
            {
                SetUnselected();
            }
            
            if (slotLocked)
            {
                Lock(false);
            }
            else if (heroLocked)
            {
                Lock(true);
            }
            else
            {
                Unlock();
            }

            // Empty slot: hides the portrait, element background and frame, shows the plus image,
            // and shows zero stars.
            if (IsEmpty())
            {
                Level.text = string.Empty;
                Icon.sprite = null;
                Icon.gameObject.SetActive(false);
                ElementImage.sprite = null;
                ElementImage.gameObject.SetActive(false);
                ProfessionIcon.sprite = null;
                PlusImage.gameObject.SetActive(true);
                FrameImage.gameObject.SetActive(false);
                Stars.ShowStars(0);
                this.gameObject.name = "EmptyHeroIcon";
            }
            else
            {
                PlusImage.gameObject.SetActive(false);
                LevelPanel.gameObject.SetActive(true);
                Level.text = NumberFormatter.ToFormattedLevelString(_heroData.GetLevel());
                // The portrait stays cleared and hidden until OnSpriteReady receives the sprite
                // whose id matches GetIcon(), so a reused icon does not keep the previous hero's
                // portrait.
                Icon.sprite = null;
                Icon.gameObject.SetActive(false);
                AssetModel.RequestSprite(_heroData.GetIcon());
                string elementString =_heroData.GetElement().ToString();
                // The element enum's name is the key into the element definitions, which supply
                // both the frame sprite and the background sprite.
                ElementDefData elementDefData = DefinitionsModel.ElementDefModel.GetDefinition(elementString, false);
                FrameImage.gameObject.SetActive(true);
                FrameImage.sprite = AssetModel.GetSprite(elementDefData.frame);
                ElementImage.gameObject.SetActive(true);
                ElementImage.sprite = AssetModel.GetSprite(elementDefData.background);
                ProfessionIcon.sprite = AssetModel.GetSprite(_heroData.GetProfessionIcon());
                int stars = _heroData.GetStars();
                // Names the object after its parent plus the hero's DefId, for example parent
                // "Slot3" and DefId "knight" give "Slot3_knight"; this needs a parent transform.
                this.gameObject.name = this.transform.parent.name + "_" + heroData.DefId;
                Stars.ShowStars(stars);
            }
        }

        public int GetHeroInstId()
        {
            // An empty icon returns 0 instead of reading an instance id.
            return IsEmpty() ? 0 : _heroData.InstId;
        }
        
        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            // These three handlers stay active for as long as the icon is registered;
            // UnregisterEvents removes the same three.
            EventAggregator.Register<OnSpriteReadyEvent>(OnSpriteReady);
            EventAggregatorGame.Register<DalleMex.Game.HeroModel.HeroLevelUpedEvent>(OnHeroLevelUped);
            EventAggregatorGame.Register<DalleMex.Game.HeroModel.OnHeroEvolvedEvent>(OnHeroEvolved);
        }
    
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregator.Unregister<OnSpriteReadyEvent>(OnSpriteReady);
            EventAggregatorGame.Unregister<DalleMex.Game.HeroModel.HeroLevelUpedEvent>(OnHeroLevelUped);
            EventAggregatorGame.Unregister<DalleMex.Game.HeroModel.OnHeroEvolvedEvent>(OnHeroEvolved);
        }

        private void OnSpriteReady(OnSpriteReadyEvent evt)
        {
            // The null check means only the first matching sprite after a bind is used, and the id
            // comparison ignores sprites requested for other heroes.
            if (!IsEmpty() && Icon.sprite == null && evt.Id == _heroData.GetIcon())
            {
                Icon.sprite = evt.Sprite;
                Icon.gameObject.SetActive(true);
            }
        }

        private void OnHeroLevelUped(DalleMex.Game.HeroModel.HeroLevelUpedEvent evt)
        {
            // Only the icon showing the same hero instance reacts, and it rereads the level from
            // its own data.
            if (!IsEmpty() && evt.HeroData.InstId == _heroData.InstId)
            {
                Level.text = NumberFormatter.ToFormattedLevelString(_heroData.GetLevel());
            }
        }

        private void OnHeroEvolved(DalleMex.Game.HeroModel.OnHeroEvolvedEvent evt)
        {
            if (!IsEmpty() && evt.HeroData.InstId == _heroData.InstId)
            {
                Stars.ShowStars(_heroData.GetStars());
            }
        }

        public void SetSelected()
        {
            SelectedImage.SetActive(true);
        }

        public void SetUnselected()
        {
            SelectedImage.SetActive(false);
        }

        public void Unlock()
        {
            _slotLocked = false;
            LockedPanel.SetActive(false);
        }

        /// <summary>
        /// With false, the icon is marked locked but LockedPanel is left as it was; only true turns
        /// the panel on.
        /// </summary>
        public void Lock(bool showLockIcon)
        {
            _slotLocked = true;
            if (showLockIcon)
            {
                LockedPanel.SetActive(true);
            }
        }

        public void OnClicked()
        {
            // A pointer release that ends a drag of this icon, or of its parent, is not treated as
            // a click.
            if (_dragging || IsParentDragging() )
            {
                return;
            }
            EventAggregator.Trigger<OnClickedEvent>(new OnClickedEvent{HeroIcon = this, HeroData = _heroData});
        }

        public void Show()
        {
            ContentContainer.SetActive(true);
        }

        public void Hide()
        {
            ContentContainer.SetActive(false);
        }

        public bool IsEmpty()
        {
            // An icon is empty when it has no data, or when its data has a null or empty DefId.
            return _heroData == null || _heroData.DefId == string.Empty || _heroData.DefId == null;
        }

        public void ShowNotification()
        {
            NotificationIcon.gameObject.SetActive(true);
        }

        public void HideNotification()
        {
            // Skipped when no notification image is assigned, so SetHeroData can call this on any
            // icon.
            if (NotificationIcon != null)
            {
                NotificationIcon.gameObject.SetActive(false);
            }
        }

        public void ReturnToPool()
        {
            PresentationContext.Pools.Return(this);
        }
        
        /// <summary>
        /// Clears the per-use state when the icon goes back to the pool (camera, lock and drag
        /// permission), so the next owner gets an icon that is unlocked and not draggable.
        /// </summary>
        public override void OnReturnedPooler()
        {
            base.OnReturnedPooler();
            CanvasCamera = null;
            Unlock();
            Draggable = false;
        }

        public void HideLevelPanel()
        {
            LevelPanel.gameObject.SetActive(false);
        }

        public void HidePlus()
        {
            PlusImage.gameObject.SetActive(false);
        }

        protected override bool CanDrag()
        {
            // A drag needs all four conditions: the icon is not selected, the lock panel is off,
            // the slot is not locked, and the owner has set Draggable.
            return (!SelectedImage.activeSelf && !LockedPanel.activeSelf && !_slotLocked && Draggable);
        }
        
        protected override void StartDrag()
        {
            base.StartDrag();
            // A Squad icon hides its content while it is dragged, and OnEndDrag shows it again.
            if (_dragging && Type == HeroIconType.Squad)
            {
                Hide();
            }
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            // Read before base.OnEndDrag runs, so the Show call and the end-drag event depend on
            // whether this icon was dragging when the drag ended, whatever the base call does to
            // _dragging.
            bool wasDragging = _dragging;
            base.OnEndDrag(eventData);

            if (wasDragging)
            {
                if (Type == HeroIconType.Squad)
                {
                    Show();
                }
                EventAggregator.Trigger<OnEndDragEvent>(new OnEndDragEvent{ HeroIcon = this, HeroData = _heroData, EventData = eventData});
            }
        }

        /// <summary>
        /// Builds a sentence from the hero's lock list and shows it as flying text at the icon's
        /// position. The separator depends on position: the last lock ends with ".", the one before
        /// it gets " and ", and earlier ones get ", ". For example, [Arena, Campaign, GuildWar]
        /// gives "Locked in Arena, Campaign and Guild War.", and a single Arena lock gives "Locked
        /// in Arena.".
        /// </summary>
        public void ShowLockReason()
        {
            var locks = _heroData.GetLocks();
            string text = "Locked in ";
            // A 1-based count of the locks appended so far, compared with locks.Count to choose
            // the separator.
            int locksProcessed = 1;
            foreach (HeroLock heroLock in locks)
            {
                switch (heroLock)
                {
                    case HeroLock.GuildWar:
                        text += "Guild War";
                        break;
                    case HeroLock.Arena:
                        text += "Arena";
                        break;
                    case HeroLock.Campaign:
                        text += "Campaign";
                        break;
                    case HeroLock.TrainingCamp:
                        text += "Training Camp";
                        break;
                }

                if (locksProcessed == locks.Count)
                {
                    text += ".";
                }
                else if (locksProcessed == locks.Count - 1)
                {
                    text += " and ";
                }
                else
                {
                    text += ", ";
                }
                locksProcessed++;
            }
            PresentationContext.FlyingUITexts.ShowFlyingText("FlyingUIText", text, GetViewportPosition());
        }

        /// <summary>
        /// Raised for every click that does not end a drag; HeroData is whatever the icon holds, so
        /// it may be null or blank for an empty slot.
        /// </summary>
        public struct OnClickedEvent : IEvent
        {
            public HeroIcon HeroIcon;
            public IHeroDataReadOnly HeroData;
        }

        /// <summary>
        /// Raised only when this icon was actually dragging, and it carries the pointer data of the
        /// release.
        /// </summary>
        public struct OnEndDragEvent : IEvent
        {
            public HeroIcon HeroIcon;
            public IHeroDataReadOnly HeroData;
            public PointerEventData EventData;
        }
    }
}

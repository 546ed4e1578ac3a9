namespace DalleMex.Presentation
{
    using DalleMex.Common;
    using DalleMex.Game;
    using static DalleMex.Game.WeaponModel;
    using DalleMex.Pooler;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using Utils;

    /// <summary>
    /// Single summoned weapon from x10 summon scene UI object.
    /// </summary>
    public class WeaponIcon : Behaviour, IPoolState
    {
        /// <summary>
        /// Game object that is visible only when is selected
        /// </summary>
        public GameObject SelectedImage;

        /// <summary>
        /// Level value for this weapon
        /// </summary>
        public TextMeshProUGUI Level;

        /// <summary>
        /// Tells if this weapon is equipped
        /// </summary>
        public TextMeshProUGUI Equipped;

        /// <summary>
        /// The icon itself.
        /// </summary>
        public Image Icon;

        /// <summary>
        /// The profession icon itself.
        /// </summary>
        public Image ProfessionIcon;

        /// <summary>
        /// Frame around item.
        /// </summary>
        public Image FrameImage;

        /// <summary>
        /// Background around item.
        /// </summary>
        public Image FillImage;

        /// <summary>
        /// Notification icon
        /// </summary>
        public Image NotificationIcon;

        /// <summary>
        /// Backing field to property WeaponData.
        /// </summary>
        private IWeaponDataReadOnly _weaponData;

        /// <summary>
        /// Backing field to property HideEquipped.
        /// </summary>
        private bool _hideEquipped;

        /// <summary>
        /// Backing field to property Selected.
        /// </summary>
        private bool _selected;

        /// <summary>
        /// Event triggered when the weapon icon was clicked.
        /// </summary>
        public struct OnClickedEvent : IEvent
        {
            /// <summary>
            /// The weapon itself.
            /// </summary>
            public IWeaponDataReadOnly WeaponData;

            /// <summary>
            /// The weapon icon that was clicked.
            /// </summary>
            public WeaponIcon WeaponIcon;
        }

        /// <summary>
        /// Gets is this selection?
        /// </summary>
        public bool IsSelected { get; private set; }

        /// <summary>
        /// Gets or sets reference to parent popup.
        /// </summary>
        public Popup ParentPopup { get; private set; }

        /// <summary>
        /// Called then context of popup is ready. Meaning that model data are set.
        /// </summary>
        public override void OnGameContextReady()
        {
            // Every icon starts unselected once the game context is ready; a later SetWeaponData
            // call with selected true turns the highlight back on.
            base.OnGameContextReady();
            SetUnselected();
        }

        /// <summary>
        /// Sets the new weapon data.
        /// </summary>
        /// <param name="weaponData">The weapon data.</param>
        /// <param name="parentPopup">Backpack popup.</param>
        /// <param name="selected">Marks this weapon as selected.</param>
        public void SetWeaponData(IWeaponDataReadOnly weaponData, Popup parentPopup, bool selected = false)
        {
            // State is stored before any redraw, because RedrawEquipped and IsEmpty read
            // _weaponData and _selected.
            _weaponData = weaponData;
            _selected = selected;
            ParentPopup = parentPopup;

            // A reused icon may still show the notification from its previous weapon, so it is
            // cleared on every data change.
            HideNotification();

            if (_selected)
            {
                SetSelected();
            }
            else
            {
                SetUnselected();
            }

            // Runs before the empty check; for an empty weapon it clears the equipped label text.
            RedrawEquipped();

            // Common frame and background are the defaults, used for empty slots and for any
            // quality not listed in the switch below.
            var imageFrame = "WeaponIconFrameCommon";
            var iconBackground = "WeaponIconBackgroundCommon";

            if (IsEmpty())
            {
                Level.text = string.Empty;
                // The icon sprite is cleared so a pooled icon never shows the previous weapon's
                // picture.
                Icon.sprite = null;
                ProfessionIcon.sprite = null;
                FrameImage.sprite = AssetModel.GetSprite(imageFrame);
                FillImage.sprite = AssetModel.GetSprite(iconBackground);
            }
            else
            {
                Level.text = _weaponData.GetLevel().ToFormattedLevelString();
                ProfessionIcon.sprite = AssetModel.GetSprite(_weaponData.GetProfessionIcon());
                // The icon sprite loads asynchronously; OnSpriteReady assigns it once an
                // OnSpriteReadyEvent with a matching id arrives.
                AssetModel.RequestSprite(_weaponData.GetIcon());

                switch (_weaponData.QualityType)
                {
                    case QualityType.Epic:
                        imageFrame = "WeaponIconFrameEpic";
                        iconBackground = "WeaponIconBackgroundEpic";
                        break;
                    case QualityType.Rare:
                        imageFrame = "WeaponIconFrameRare";
                        iconBackground = "WeaponIconBackgroundRare";
                        break;
                    case QualityType.Legendary:
                        imageFrame = "WeaponIconFrameLeg";
                        iconBackground = "WeaponIconBackgroundLeg";
                        break;
                }

                FrameImage.sprite = AssetModel.GetSprite(imageFrame);
                FillImage.sprite = AssetModel.GetSprite(iconBackground);
            }
        }

        /// <summary>
        /// If must be drawn then Redraws the label info if is weapon equipped or not.
        /// </summary>
        private void RedrawEquipped()
        {
            // Once HideEquipped has been called, the label stays hidden for as long as
            // _hideEquipped is true.
            if (!IsEmpty() && !_hideEquipped)
            {
                Equipped.gameObject.SetActive(true);
                Equipped.text = _weaponData.IsEquipped() ? "equipped" : string.Empty;
            }
            else if (IsEmpty())
            {
                Equipped.text = string.Empty;
            }
        }

        /// <summary>
        /// Gets the weapon instance ID.
        /// </summary>
        /// <returns>The instance ID.</returns>
        public int GetWeaponInstId()
        {
            // Empty slots report instance id 0.
            return IsEmpty() ? 0 : _weaponData.InstId;
        }

        /// <summary>
        /// Registers the events.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventAggregator.Register<OnSpriteReadyEvent>(OnSpriteReady);
            EventAggregatorGame.Register<OnWeaponLevelUpedEvent>(OnWeaponLevelUped);
            EventAggregatorGame.Register<OnWeaponEquipEvent>(OnWeaponEquip);
            EventAggregatorGame.Register<OnWeaponUnEquipEvent>(OnWeaponUnEquip);
        }

        /// <summary>
        /// Unregisters the events.
        /// </summary>
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregator.Unregister<OnSpriteReadyEvent>(OnSpriteReady);
            EventAggregatorGame.Unregister<OnWeaponLevelUpedEvent>(OnWeaponLevelUped);
            EventAggregatorGame.Unregister<OnWeaponEquipEvent>(OnWeaponEquip);
            EventAggregatorGame.Unregister<OnWeaponUnEquipEvent>(OnWeaponUnEquip);
        }

        /// <summary>
        /// Called when the sprite is ready.
        /// </summary>
        /// <param name="evt">The last loaded sprite.</param>
        private void OnSpriteReady(OnSpriteReadyEvent evt)
        {
            // Sprite-ready events are broadcast for every requested sprite, so only the one whose
            // id matches this weapon's icon is applied.
            if (!IsEmpty() && evt.Id == _weaponData.GetIcon())
            {
                Icon.sprite = evt.Sprite;
            }
        }

        /// <summary>
        /// Called when on weapon level upped.
        /// </summary>
        /// <param name="evt">Weapon level upped event.</param>
        private void OnWeaponLevelUped(OnWeaponLevelUpedEvent evt)
        {
            // Level-up events reach every icon; only the icon showing the same instance redraws,
            // and it keeps its current selection.
            if (!IsEmpty() && evt.WeaponData.InstId == _weaponData.InstId)
            {
                // The event carries no popup, so the current ParentPopup is kept.
                SetWeaponData(evt.WeaponData, ParentPopup, _selected);
            }
        }

        /// <summary>
        /// Called when on weapon equiped.
        /// </summary>
        /// <param name="evt">Weapon equipped event.</param>
        private void OnWeaponEquip(OnWeaponEquipEvent evt)
        {
            if (!IsEmpty() && evt.WeaponData.InstId == _weaponData.InstId)
            {
                RedrawEquipped();
            }
        }

        /// <summary>
        /// Called when on weapon unequiped.
        /// </summary>
        /// <param name="evt">Weapon unequipped event.</param>
        private void OnWeaponUnEquip(OnWeaponUnEquipEvent evt)
        {
            if (!IsEmpty() && evt.WeaponData.InstId == _weaponData.InstId)
            {
                RedrawEquipped();
            }
        }

        /// <summary>
        /// Sets is weapon selected.
        /// </summary>
        public void SetSelected()
        {
            IsSelected = true;
            SelectedImage.SetActive(true);
        }

        /// <summary>
        /// Sets is weapon selected.
        /// </summary>
        public void SetUnselected()
        {
            IsSelected = false;
            SelectedImage.SetActive(false);
        }

        /// <summary>
        /// Hides the equipped label.
        /// </summary>
        public void HideEquipped()
        {
            _hideEquipped = true;
            Equipped.gameObject.SetActive(false);
        }

        /// <summary>
        /// Called when the weapon was clicked.
        /// </summary>
        public void OnClicked()
        {
            // WeaponData may be null or empty here; receivers get whatever is currently set.
            EventAggregator.Trigger(new OnClickedEvent
            {
                WeaponIcon = this,
                WeaponData = _weaponData
            });
        }

        /// <summary>
        /// Is this weapon empty?
        /// </summary>
        /// <returns>Returns true if there is no definition</returns>
        public bool IsEmpty()
        {
            // A weapon counts as empty when there is no data, when DefId is an empty string, or
            // when def_id is 0.
            return _weaponData == null || _weaponData.DefId == string.Empty || _weaponData.def_id == 0;
        }

        /// <summary>
        /// Shows the notification on weapon.
        /// </summary>
        public void ShowNotification()
        {
            NotificationIcon.gameObject.SetActive(true);
        }

        /// <summary>
        /// Hides the notification on weapon.
        /// </summary>
        public void HideNotification()
        {
            // A prefab may have no notification icon assigned, so the null check lets
            // HideNotification be called safely from SetWeaponData.
            if (NotificationIcon != null)
            {
                NotificationIcon.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Gets the weapon data.
        /// </summary>
        /// <returns>The weapon data.</returns>
        public IWeaponDataReadOnly GetWeaponData()
        {
            return _weaponData;
        }

        /// <summary>
        /// Called when pooler acquires object.
        /// </summary>
        public void OnAcquiredPooler()
        {
        }

        /// <summary>
        /// Called when pooler returns object.
        /// </summary>
        public void OnReturnedPooler()
        {
        }
    }
}

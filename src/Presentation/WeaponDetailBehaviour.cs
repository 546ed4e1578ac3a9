/*
 * Weapon detail popup that shows a weapon's name, icon, skills and stats, and offers sell, equip,
 * unequip and upgrade actions depending on where it was opened from. Activation stores the weapon
 * and state, sets the camera depth, then draws the content and buttons; ReadOnly hides all four
 * buttons afterwards. Equip and unequip are broadcast as events through EventAggregator, which
 * WeaponListBehaviour listens to for equip. Sell and upgrade open their own popups with the same
 * weapon.
 */
using System.Collections.Generic;
using DalleMex.Game;
using DalleMex.Presentation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DalleMex.Common;

namespace DalleMex.Presentation
{
    public class WeaponDetailBehaviour : PopupBehaviour<WeaponDetailBehaviour.OpenProperties>
    {
        /// <summary>
        /// Selects the button set: FromStorage depends on whether the weapon is equipped, FromShard
        /// shows no buttons, Equipped allows unequip and upgrade, and Unequipped allows only equip.
        /// </summary>
        public enum State
        {
            Equipped,
            Unequipped,
            FromStorage,
            FromShard
        }

        public class OpenProperties : PopupProperties
        {
            public IWeaponDataReadOnly WeaponData;
            public State State;
            public bool ReadOnly;
            /// <summary>
            /// Values above 0 replace the camera depth for this opening; 0 or less restores the
            /// depth captured at context ready.
            /// </summary>
            public float OverrideCameraDepth;
        }

        public struct OnEquipEvent : IEvent
        {
            public IWeaponDataReadOnly WeaponData;
        }

        public struct OnUnequipEvent : IEvent
        {
            public IWeaponDataReadOnly WeaponData;
        }

        private IWeaponDataReadOnly _weaponData;
        private State _state;
        private float _cameraDepth;

        public WeaponIcon WeaponIcon;
        public TextMeshProUGUI TitleText;
        public Button UnequipButton;
        public Button EquipButton;
        public Button UpgradeButton;
        public Button SellButton;
        public SkillIconBehaviour[] Skills;
        public WeaponStatsBehaviour Stats;
        public Camera Camera;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();

            this.PopupId = Popup.WeaponDetail;

            _state = State.Equipped;
            // Captures the scene's camera depth once, so that an override from one opening can be
            // undone by the next.
            _cameraDepth = Camera.depth;
        }

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);

            // For example, an override of 5 sets depth 5; an override of 0 sets the depth back to
            // the captured value.
            Camera.depth = properties.OverrideCameraDepth > 0 ? properties.OverrideCameraDepth : _cameraDepth;

            _weaponData = properties.WeaponData;
            _state = properties.State;

            this.DrawWeaponDetail();
            this.DrawButtons();
            this.DrawSkills();
            this.DrawStats();

            // Runs after DrawButtons so that it overrides whatever DrawButtons turned on.
            if (properties.ReadOnly)
            {
                this.SellButton.gameObject.SetActive(false);
                this.UnequipButton.gameObject.SetActive(false);
                this.UpgradeButton.gameObject.SetActive(false);
                this.EquipButton.gameObject.SetActive(false);
            }
        }

        private void DrawWeaponDetail()
        {
            this.TitleText.text = _weaponData.GetName();

            this.WeaponIcon.SetWeaponData(_weaponData, this.PopupId, false);
            this.WeaponIcon.HideEquipped();
        }

        private void DrawButtons()
        {
            if (_state == State.FromStorage)
            {
                // From storage, an equipped weapon can be unequipped but not sold, and an
                // unequipped one can be sold; upgrade is always offered.
                this.SellButton.gameObject.SetActive(!_weaponData.IsEquipped());
                this.UnequipButton.gameObject.SetActive(_weaponData.IsEquipped());
                this.EquipButton.gameObject.SetActive(false);
                this.UpgradeButton.gameObject.SetActive(true);
            }
            else if (_state == State.FromShard)
            {
                this.SellButton.gameObject.SetActive(false);
                this.UnequipButton.gameObject.SetActive(false);
                this.UpgradeButton.gameObject.SetActive(false);
                this.EquipButton.gameObject.SetActive(false);
            }
            else
            {
                bool isEquipped = _state == State.Equipped;

                this.SellButton.gameObject.SetActive(false);
                this.UnequipButton.gameObject.SetActive(isEquipped);
                this.UpgradeButton.gameObject.SetActive(isEquipped);
                this.EquipButton.gameObject.SetActive(!isEquipped);
            }
        }

        /// <summary>
        /// Fills the fixed Skills slots from the weapon's skill list, with the special skill
        /// appended last when present; slots beyond the list, or holding null, are cleared with
        /// null data.
        /// </summary>
        private void DrawSkills()
        {
            List<SkillDefData> skills = this.GameContext.WeaponModelReadOnly.GetWeaponSkills(_weaponData);
            SkillDefData specialSkill = this.GameContext.WeaponModelReadOnly.GetWeaponSpecialSkill(_weaponData);

            if (specialSkill != null)
            {
                skills.Add(specialSkill);
            }

            for (int i = 0; i < this.Skills.Length; i++)
            {
                SkillIconBehaviour icon = this.Skills[i];

                if (i < skills.Count && skills[i] != null)
                {
                    // For example, a level 3 weapon with a skill requiring level 5 shows that
                    // skill as locked.
                    bool isLocked = _weaponData.GetLevel() < skills[i].level_required;
                    icon.SetData(skills[i], true, isLocked, this.AssetModel);
                }
                else
                {
                    icon.SetData(null, true, false, this.AssetModel);
                }
            }
        }

        private void DrawStats()
        {
            this.Stats.Draw(this.GameContext.WeaponModelReadOnly.GetWeaponStats(_weaponData, _weaponData.GetLevel()));
        }

        public void OnSellClicked()
        {
            this.PopupModel.OpenPopup<WeaponSellBehaviour.OpenProperties>(Popup.WeaponSell,
                new WeaponSellBehaviour.OpenProperties()
                {
                    WeaponData = _weaponData
                });
            this.DeactivateView(false);
        }

        public void OnEquipClicked()
        {
            // WeaponListBehaviour handles this event by closing itself.
            EventAggregator.Trigger(new OnEquipEvent()
            {
                WeaponData = _weaponData,
            });
            this.DeactivateView(false);
        }

        public void OnUnequipClicked()
        {
            EventAggregator.Trigger(new OnUnequipEvent()
            {
                WeaponData = _weaponData,
            });
            this.DeactivateView(true);
        }

        /// <summary>
        /// Unlike sell and equip, this leaves the detail popup active beneath the upgrade popup.
        /// </summary>
        public void OnUpgradeClicked()
        {
            this.PopupModel.OpenPopup<WeaponUpgradeBehaviour.OpenProperties>(Popup.WeaponUpgrade,
                new WeaponUpgradeBehaviour.OpenProperties()
                {
                    WeaponData = _weaponData
                });
        }
    }
}

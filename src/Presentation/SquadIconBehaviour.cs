/*
 * Squad slot icon built on the hero slot. Its behaviour depends on the slot definition passed to
 * SetDefinition: enabled state, hero type, unlock level, and whether it is a leader slot. A leader
 * slot shows its hero's first leader skill as an aura, with a lock overlay. The overlay is
 * recomputed when a hero of the same definition levels up. Friend-hero slots refuse every fill.
 * Lock and unlock are forwarded to the hero icon and the button. A click only broadcasts an event
 * carrying this icon.
 */
using DalleMex.Common;
using DalleMex.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    [RequireComponent(typeof(ButtonElement))]
    public class SquadIconBehaviour : HeroSlotBehaviour
    {
        public int SlotId;

        public TextMeshProUGUI AuraTitleText;
        public TextMeshProUGUI AuraDescriptionText;
        public SkillIconBehaviour AuraIcon;
        public Image AuraLockImage;

        public GameObject SelectedImage;
        private ButtonElement _buttonElement;

        private SquadSlotDefinition _squadSlotDefinition;
        /// <summary>
        /// This property, IsEnabled, CanFill, GetUnlockLevel and the aura logic all read the
        /// definition, so SetDefinition must be called before they are used.
        /// </summary>
        public SquadHeroType SquadHeroType { get { return _squadSlotDefinition.SquadHeroType; } }


        public override bool IsEnabled
        {
            get { return _squadSlotDefinition.SquadSlotType != SquadSlotType.Disabled; }
        }

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();

            // Cached here. Lock and Unlock return early while it is still unset.
            _buttonElement = GetComponent<ButtonElement>();

            SelectedImage.SetActive(false);
        }


        #region EVENTS

        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            EventAggregatorGame.Register<HeroModel.HeroLevelUpedEvent>(HeroLevelUpedHandler);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            EventAggregatorGame.Unregister<HeroModel.HeroLevelUpedEvent>(HeroLevelUpedHandler);
        }

        /// <summary>
        /// Heroes are matched by def_id, so a level-up of any hero of the same definition triggers
        /// a recompute. UpdateAuraLock reads this slot's own hero data.
        /// </summary>
        private void HeroLevelUpedHandler(HeroModel.HeroLevelUpedEvent evt)
        {
            if (HeroIcon != null)
            {
                IHeroDataReadOnly data = HeroIcon.HeroData;
                if (data != null && data.def_id == evt.HeroData.def_id)
                {
                    UpdateAuraLock();
                }
            }
        }

        public void SetDefinition(SquadSlotDefinition definition)
        {
            _squadSlotDefinition = definition;
        }

        /// <summary>
        /// Only leader slots touch the aura. Only the first leader skill is shown. The icon is
        /// first set unlocked, and then UpdateAuraLock sets the real state.
        /// </summary>
        public override void AddHeroData(IHeroDataReadOnly heroData, Popup popupId, Vector3? startPosition = null)
        {
            base.AddHeroData(heroData, popupId, startPosition);

            if (_squadSlotDefinition.SquadSlotType == SquadSlotType.Leader)
            {
                if (heroData != null && heroData.LeaderSkills.Count > 0)
                {
                    SkillDefData skill = heroData.LeaderSkills[0];
                    AuraTitleText.text = skill.name;
                    AuraDescriptionText.text = skill.tooltip;
                    AuraIcon.SetData(skill, false, false, AssetModel);

                    UpdateAuraLock();
                }
                else if (AuraTitleText != null)
                {
                    // set placeholder data
                    AuraTitleText.text = string.Empty;
                    AuraDescriptionText.text = string.Empty;
                    AuraIcon.Hide();
                    AuraLockImage.gameObject.SetActive(false);
                }
            }
        }

        #endregion


        /// <summary>
        /// The aura is locked while the hero's level is below the skill's level_required. Example:
        /// level 4 with level_required 5 is locked; level 5 is not. AuraIcon.Locked is updated too,
        /// so its tooltip reports the same state.
        /// </summary>
        private void UpdateAuraLock()
        {
            if (_squadSlotDefinition.SquadSlotType == SquadSlotType.Leader && HeroIcon != null)
            {
                IHeroDataReadOnly data = HeroIcon.HeroData;
                if (data != null && data.LeaderSkills.Count > 0)
                {
                    SkillDefData skill = data.LeaderSkills[0];
                    bool locked = data.GetLevel() < skill.level_required;
                    AuraLockImage.gameObject.SetActive(locked);
                    AuraIcon.Locked = locked;
                }
            }
        }

        public override bool CanFill(object content, bool canSwap = false)
        {
            // Friend-hero slots reject every content, whatever the swap flag, before the base
            // checks run.
            if (_squadSlotDefinition.SquadHeroType == SquadHeroType.FriendHero)
            {
                return false;
            }

            return base.CanFill(content, canSwap);
        }

        public int GetUnlockLevel()
        {
            return _squadSlotDefinition.UnlockLevel;
        }

        /// <summary>
        /// Clears the aura text and hides the aura icon when the aura widgets are assigned.
        /// </summary>
        public override void Empty()
        {
            base.Empty();

            if (AuraTitleText != null)
            {
                AuraTitleText.text = string.Empty;
                AuraDescriptionText.text = string.Empty;
                AuraIcon.Hide();
            }
        }

        public void Unselect()
        {
            SelectedImage.SetActive(false);
        }

        public void Select()
        {
            SelectedImage.SetActive(true);
        }


        #region LOCK
        public override void Lock(string reason, bool showLockIcon, string text)
        {
            base.Lock(reason, showLockIcon, text);

            // The hero icon is locked only when the slot holds a hero.
            if (!IsEmpty)
                HeroIcon.Lock(showLockIcon);

            if (_buttonElement == null)
                return;

            _buttonElement.Lock(reason, showLockIcon, text);
        }

        public override void Unlock()
        {
            base.Unlock();

            if (HeroIcon != null)
                HeroIcon.Unlock();

            if (_buttonElement == null)
                return;

            _buttonElement.Unlock();
        }
        #endregion


        /// <summary>
        /// Selection is not changed here. Listeners of OnClickedEvent receive this icon and may
        /// call Select or Unselect.
        /// </summary>
        public void OnClicked()
        {
            EventAggregator.Trigger(new OnClickedEvent { SquadIconBehaviour = this });
        }


        #region EVENT CLASSES
        public struct OnClickedEvent : IEvent
        {
            public SquadIconBehaviour SquadIconBehaviour;
        }
        #endregion

    }
}

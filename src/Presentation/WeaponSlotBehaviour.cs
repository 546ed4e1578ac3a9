/*
 * Displays one weapon slot of a hero. It shows either the equipped weapon's icon, level and
 * quality frame, or an empty placeholder with the hero's profession icon and a plus sign.
 * `SetWeapon` plays a scale pop, stores the weapon and hero, draws the slot and decides whether to
 * show a notification that a better weapon is available. Clicking opens a weapon list when the
 * slot is empty, or the weapon's detail popup otherwise. Level-up events for the shown weapon
 * update the level text.
 */
using DG.Tweening;
using DalleMex.Common;
using DalleMex.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace DalleMex.Presentation
{
    public class WeaponSlotBehaviour : SlotBehaviour
    {
        public Image Icon;
        public Image NotificationIcon;
        public Image ProfessionIcon;
        public Image FrameImage;
        public Image FillImage;
        public GameObject LevelPanel;
        public TextMeshProUGUI LevelText;
        public GameObject PlusImage;
        public WeaponType WeaponType;
        private IWeaponDataReadOnly _weaponData;
        private IHeroDataReadOnly _heroData;

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventAggregatorGame.Register<WeaponModel.OnWeaponLevelUpedEvent>(OnWeaponLevelUped, HandlerPriority.HIGH);
        }

        /// <summary>
        /// Matches the weapon by instance id and re-reads the level from the stored weapon.
        /// </summary>
        private void OnWeaponLevelUped(WeaponModel.OnWeaponLevelUpedEvent evt)
        {
            if (_weaponData != null && _weaponData.InstId == evt.WeaponData.InstId)
            {
                LevelText.text = _weaponData.GetLevel().ToFormattedLevelString();
            }
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregatorGame.Unregister<WeaponModel.OnWeaponLevelUpedEvent>(OnWeaponLevelUped);
        }

        public void OnClicked()
        {
            // An empty slot lists the weapons matching the hero's weapon type. A filled slot opens
            // the detail popup in the Equipped state and not read-only.
            if (_weaponData == null)
            {
                var weapons = GameContext.WeaponModelReadOnly.GetWeapons(_heroData.GetWeaponType());
                Context.PopupModel.OpenPopup<WeaponListBehaviour.OpenProperties>(Popup.WeaponList, new WeaponListBehaviour.OpenProperties()
                {
                    Weapons = weapons
                });
            }
            else
            {
                Context.PopupModel.OpenPopup<WeaponDetailBehaviour.OpenProperties>(Popup.WeaponDetail, new WeaponDetailBehaviour.OpenProperties()
                {
                    WeaponData = _weaponData,
                    State = WeaponDetailBehaviour.State.Equipped,
                    ReadOnly = false
                });
            }
        }

        /// <summary>
        /// Needs `_weaponData` to be set. The icon is resized to its sprite's native size.
        /// </summary>
        private void Draw()
        {
            ProfessionIcon.gameObject.SetActive(false);
            PlusImage.gameObject.SetActive(false);
            Icon.gameObject.SetActive(true);
            Icon.sprite = AssetModel.GetSprite(_weaponData.GetIcon());
            
            Icon.SetNativeSize();
        }

        /// <summary>
        /// Needs `_heroData` to be set, because the placeholder profession icon comes from the
        /// hero's weapon type.
        /// </summary>
        private void Hide()
        {
            Icon.gameObject.SetActive(false);
            ProfessionIcon.sprite = AssetModel.GetSprite(WeaponsDefModel.GetProfessionIcon(_heroData.GetWeaponType()));
            ProfessionIcon.gameObject.SetActive(true);
            PlusImage.gameObject.SetActive(true);
            LevelPanel.gameObject.SetActive(false);
        }

        public void SetWeapon(IWeaponDataReadOnly weaponData, IHeroDataReadOnly heroData)
        {
            // Stops any running tweens on the icon before starting new ones. The icon shrinks to
            // zero over 0.2 s, then grows back over 0.3 s after a 0.2 s delay, for 0.5 s in total.
            Icon.transform.DOKill();
            Icon.transform.DOScale(Vector3.zero, 0.2f);
            Icon.transform.DOScale(Vector3.one, 0.3f).SetDelay(0.2f);
            // Both fields are assigned before `Draw` or `Hide` run, because those methods read
            // them.
            _weaponData = weaponData;
            _heroData =  heroData;
            if (weaponData != null)
            {
                Draw();
                LevelPanel.gameObject.SetActive(true);
                LevelText.text = _weaponData.GetLevel().ToFormattedLevelString();
            }
            else
            {
                Hide();
            }
            
            // Common sprites are the default. They are used for empty slots and for any quality
            // not listed in the switch.
            var frameSpriteName = "WeaponIconFrameCommon";
            var fillSpriteName = "WeaponIconBackgroundCommon";
            if (_weaponData != null)
            {
                switch (_weaponData.QualityType)
                {
                    case QualityType.Epic:
                        frameSpriteName = "WeaponIconFrameEpic";
                        fillSpriteName = "WeaponIconBackgroundEpic";
                        break;
                    case QualityType.Rare:
                        frameSpriteName = "WeaponIconFrameRare";
                        fillSpriteName = "WeaponIconBackgroundRare";
                        break;
                    case QualityType.Legendary:
                        frameSpriteName = "WeaponIconFrameLeg";
                        fillSpriteName = "WeaponIconBackgroundLeg";
                        break;
                }
            }

            FrameImage.sprite = AssetModel.GetSprite(frameSpriteName);
            FillImage.sprite = AssetModel.GetSprite(fillSpriteName);
            NotificationIcon.gameObject.SetActive(false);
            // The notification shows when the slot is empty and any best weapon exists. It also
            // shows when the best weapon is a different instance with a strictly higher level. For
            // example, an equipped level 3 weapon with a best weapon at level 5 shows it, while
            // equal levels do not.
            var bestWeapon = GameContext.WeaponModelReadOnly.GetBestWeapon(_heroData.GetWeaponType());
            if (bestWeapon != null && _weaponData == null)
            {
                NotificationIcon.gameObject.SetActive(true);
            }
            else if (bestWeapon != null && bestWeapon.InstId != _weaponData.InstId && bestWeapon.GetLevel() > weaponData.GetLevel())
            {
                NotificationIcon.gameObject.SetActive(true);
            }
        }
    }
}

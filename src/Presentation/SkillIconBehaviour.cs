/*
 * Shows one skill's icon and, when tapped, either opens the skill tooltip popup or shows a flying
 * "coming soon" text. SetData activates the object and hides the inner image when no skill id is
 * set. Locked stays public so an owning slot can update it after a level change; it is passed on
 * to the tooltip.
 */
using DalleMex.Common;
using DalleMex.Game;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class SkillIconBehaviour : Behaviour
    {
        public Image IconImage;


        [HideInInspector]
        public SkillDefData _skillDefData;
        [HideInInspector]
        public bool Locked;
        private bool _isWeaponSkill;


        public void SetData(SkillDefData skillDefData, bool IsWeaponSkill, bool locked, IAssetModel assetModel)
        {
            gameObject.SetActive(true);

            _skillDefData = skillDefData;
            Locked = locked;
            _isWeaponSkill = IsWeaponSkill;

            // A null definition or an empty id hides only the image, not the icon object.
            if (skillDefData == null || string.IsNullOrEmpty(skillDefData.id))
            {
                IconImage.gameObject.SetActive(false);
            }
            else
            {
                IconImage.gameObject.SetActive(true);
                IconImage.sprite = assetModel.GetSprite(skillDefData.icon);
            }
        }

        /// <summary>
        /// Nothing happens without a definition. The code "Empty" shows the coming-soon text at
        /// this icon's viewport position. Any other code opens the tooltip with the current Locked
        /// and weapon flags.
        /// </summary>
        public void OnSkillIconClicked()
        {
            if (_skillDefData != null)
            {
                if (_skillDefData.code == "Empty")
                {
                    Context.FlyingUITexts.ShowFlyingText("FlyingUIText", DefinitionsModel.UITextsDefModel.GetDefinition("SkillComingSoonFlyingText").text, GetViewportPosition());
                }
                else
                {
                    Context.PopupModel.OpenPopup(Popup.WeaponSkillTooltip, new SkillTooltipBehaviour.OpenProperties { SkillDefinition = _skillDefData, IsWeaponSkill = _isWeaponSkill, Locked = Locked });
                }
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}

/*
 * Popup that shows a skill's name, tooltip text and icon. Opening copies the definition and the
 * lock and weapon flags from the properties, then fills the text through Localize and sets the
 * sprite. A locked skill shows the locked panel, with an unlock message naming the required level
 * of the weapon or of the hero.
 */
using DalleMex.Common;
using DalleMex.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class SkillTooltipBehaviour : PopupBehaviour<SkillTooltipBehaviour.OpenProperties>
    {
        public TextMeshProUGUI NameText;
        public TextMeshProUGUI TypeText;
        public TextMeshProUGUI DescriptionText;
        public TextMeshProUGUI UnlockText;
        public Image IconImage;
        public GameObject LockedPanel;

        private SkillDefData _skillDefinition;
        private bool _locked;
        private bool _isWeaponSkill;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            PopupId = Popup.WeaponSkillTooltip;
        }

        /// <summary>
        /// The null check makes calls before any skill is set do nothing. The locked panel is
        /// switched off explicitly, so a reused popup does not keep the previous skill's lock
        /// state.
        /// </summary>
        protected override void Localize()
        {
            if (_skillDefinition != null)
            {
                NameText.text = _skillDefinition.name;
                DescriptionText.text = _skillDefinition.tooltip;

                if (_locked)
                {
                    LockedPanel.SetActive(true);
                    if (_isWeaponSkill)
                    {
                        // Example: level_required 10 on a weapon skill gives "Unlocks at level 10
                        // of the weapon".
                        UnlockText.text = "Unlocks at level " + _skillDefinition.level_required + " of the weapon";
                    }
                    else
                    {
                        UnlockText.text = "Unlocks at level " + _skillDefinition.level_required + " of the hero";
                    }
                }
                else
                {
                    LockedPanel.SetActive(false);
                }
            }
        }

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);
            _skillDefinition = properties.SkillDefinition;
            _locked = properties.Locked;
            _isWeaponSkill = properties.IsWeaponSkill;

            Localize();
            // The sprite is set outside Localize's null guard, so SkillDefinition must not be null
            // when the popup opens.
            IconImage.sprite = AssetModel.GetSprite(_skillDefinition.icon);
        }

        #region OPEN PROPERTIES
        public class OpenProperties : PopupProperties
        {
            public SkillDefData SkillDefinition;
            public bool Locked;
            public bool IsWeaponSkill;
        }
        #endregion
    }
}

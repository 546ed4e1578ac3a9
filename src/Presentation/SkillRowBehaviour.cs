/*
 * Displays one skill as an icon plus its name, or clears both when the row is unused.
 */
using DalleMex.Common;
using DalleMex.Game;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class SkillRowBehaviour : MonoBehaviour
    {
        public TextMeshProUGUI DescriptionText;
        public SkillIconBehaviour SkillIcon;
        
        public void SetSkillData(SkillDefData skill, bool isWeaponSkill, bool locked, IAssetModel assetModel)
        {
            SkillIcon.SetData(skill, isWeaponSkill, locked, assetModel);
            DescriptionText.text = skill.name;
        }

        /// <summary>
        /// Clears the icon by passing null skill data and empties the description.
        /// </summary>
        public void Hide()
        {
            SkillIcon.SetData(null, false, false, null);
            DescriptionText.text = string.Empty;
        }
    }
}

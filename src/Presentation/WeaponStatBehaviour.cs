/*
 * Fills one stat row with the stat's name and formatted value, and adds percent notation when the
 * stat is a percentage.
 */
using DalleMex.Game;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class WeaponStatBehaviour : MonoBehaviour
    {
        public void SetData(StatData statData)
        {
            _statData = statData;

            NameText.text = statData.Definition.name;
            ValueText.text = Utils.NumberFormatter.ToFormattedString(statData.Value);

            // Default-percentage stats are scaled by 100, so 0.25 is formatted as 25 and then
            // followed by %. Other percentage stats keep their value and get a plus sign, as in
            // +5%.
            if (_statData.Definition.percentage_by_default)
            {
                ValueText.text = $"{Utils.NumberFormatter.ToFormattedString(statData.Value * 100d)}%";
            }
            else if (_statData.IsPercentage)
            {
                ValueText.text = $"+{ValueText.text}%";
            }
        }

        public TextMeshProUGUI NameText;
        public TextMeshProUGUI ValueText;

        private StatData _statData;
    }
}

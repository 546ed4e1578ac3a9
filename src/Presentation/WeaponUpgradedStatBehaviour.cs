/*
 * Holds one stat row's name, value and upgrade-gain labels, plus the raw value the upgrade preview
 * subtracts from.
 */
using DalleMex.Common;
using DalleMex.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class WeaponUpgradedStatBehaviour : MonoBehaviour
    {
        public TextMeshProUGUI NameText;
        public TextMeshProUGUI ValueText;
        public TextMeshProUGUI UpgradedValueText;

        public double Value;
    }
}

/*
 * Fills one hero line of the fight stats: the icon, the damage and healing bars as fractions of
 * the given maxima, and the values as text.
 */
using DalleMex.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class FightStatsHero : MonoBehaviour
    {
        public HeroIcon HeroIcon;
        public Slider DamageSlider;
        public TextMeshProUGUI DamageText;
        public Slider HealingSlider;
        public TextMeshProUGUI HealingText;

        public void SetData(IHeroDataReadOnly heroData, double damage, double healing, double maxDamage, double maxHealing)
        {
            HeroIcon.SetHeroData(heroData, Popup.FightStats);
            // A zero max gives an empty bar instead of dividing by zero; damage of 300 against a
            // max of 1200 gives 0.25.
            DamageSlider.value = maxDamage > 0 ? (float) (damage / maxDamage) : 0f;
            HealingSlider.value = maxHealing > 0 ? (float) (healing / maxHealing) : 0f;
            DamageText.text = ((int)damage).ToString();
            HealingText.text = ((int)healing).ToString();
        }
    }
}

using DalleMex.FightCore;
using DalleMex.Game;
using TMPro;
using Utils;

namespace DalleMex.Presentation
{
    /// <summary>
    /// The basic stats of a hero: damage per second, health and armor.
    /// </summary>
    public class HeroStatsWidget : Behaviour
    {
        public TextMeshProUGUI Dps;
        public TextMeshProUGUI Hp;
        public TextMeshProUGUI Armor;

        public void Draw(IHeroDataReadOnly heroData)
        {
            Dps.text = heroData.GetStatValue(StatName.Dps).ToFormattedString();
            Hp.text = heroData.GetStatValue(StatName.MaxHp).ToFormattedString();
            Armor.text = heroData.GetStatValue(StatName.Armor).ToFormattedString();
        }
    }
}

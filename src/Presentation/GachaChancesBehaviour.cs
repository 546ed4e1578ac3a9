/*
 * Adds up the weights of the given chances, then fills one star and percent text pair per chance
 * and hides the pairs beyond the list.
 */
using System.Collections.Generic;
using DalleMex.Game;
using TMPro;

namespace DalleMex.Presentation
{
    /// <summary>
    /// The chance of each star rank of a gacha, in percent of the summed weights.
    /// </summary>
    public class GachaChancesBehaviour : Behaviour
    {
        public TextMeshProUGUI[] StarsTexts;
        public TextMeshProUGUI[] ChanceTexts;

        public void Draw(List<GachaChanceDefData> chances)
        {
            int total = 0;
            foreach (GachaChanceDefData chance in chances)
            {
                total += chance.chance;
            }

            // StarsTexts is indexed alongside ChanceTexts, so it must be at least as long; chances
            // beyond ChanceTexts are not shown.
            for (int i = 0; i < ChanceTexts.Length; i++)
            {
                bool used = i < chances.Count;
                ChanceTexts[i].gameObject.SetActive(used);
                StarsTexts[i].gameObject.SetActive(used);

                if (used)
                {
                    StarsTexts[i].text = chances[i].stars.ToString();
                    // For example, weights 1 and 2 give a total of 3 and show 33.33% and 66.67%.
                    ChanceTexts[i].text = (100f * chances[i].chance / total).ToString("0.##") + "%";
                }
            }
        }
    }
}

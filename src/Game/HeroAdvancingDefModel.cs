/*
 * Looks up hero advancing rows by level and stars, and reports the highest level cap for an exact
 * star count.
 */
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    public class HeroAdvancingDefModel : DefModel<HeroesAdvancingData, HeroAdvancingData>
    {
        public HeroAdvancingDefModel()
        {
        }

        public HeroAdvancingData GetDefinition(int level, bool isAdvanceNeeded, int stars, bool checkDefinition)
        {
            if (_table.Advancing != null)
            {
                if (!isAdvanceNeeded)
                {
                    // Without a pending advance, the lookup targets the next level, so level 20
                    // becomes 21.
                    level++;
                }

                foreach (HeroAdvancingData advancing in _table.Advancing)
                {
                    // The first match in table order wins. With rows (stars 1, max 20) then (stars
                    // 1, max 30), level 21 skips the first row and returns the second.
                    if (stars >= advancing.stars_requirement && level <= advancing.max_level)
                    {
                        return advancing;
                    }
                }
            }

            if (checkDefinition)
            {
                // The warning shows the possibly incremented level.
                Log.Warning($"Nenajdena advancing definicia pre level {level}");
            }
            
            return null;
        }

        public int GetMaxLevel(int stars)
        {
            int maxLevel = 0;
            foreach (HeroAdvancingData advancing in _table.Advancing)
            {
                // This needs an exact star match, unlike GetDefinition's at-least check. With no
                // match the result is 0.
                if (stars == advancing.stars_requirement && maxLevel < advancing.max_level)
                {
                    maxLevel = advancing.max_level;
                }
            }

            return maxLevel;
        }
    }
}

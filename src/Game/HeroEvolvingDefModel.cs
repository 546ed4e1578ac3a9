using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    public class HeroEvolvingDefModel : DefModel<HeroesEvolvingData, HeroEvolvingData>
    {
        public HeroEvolvingDefModel()
        {
        }

        /// <summary>
        /// The first row in table order that evolves to the given stars, or null; checkDefinition
        /// only controls the warning on a miss.
        /// </summary>
        public HeroEvolvingData GetDefinitionByStars(int stars, bool checkDefinition = false)
        {
            if (_table.Evolving != null)
            {
                foreach (HeroEvolvingData evolving in _table.Evolving)
                {
                    if (evolving.stars == stars)
                    {
                        return evolving;
                    }
                }
            }

            if (checkDefinition)
            {
                Log.Warning($"Missing evolving definition for {stars} stars");
            }

            return null;
        }
    }
}

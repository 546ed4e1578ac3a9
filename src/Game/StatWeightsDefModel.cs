using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    public class StatWeightsDefModel : DefModel<StatWeightsDefData, StatWeightDefData>
    {
        /*
         * Stat weights are always defined with 3 fields in mind: "hp", "dps" and "armor".
         * (see StatWeightDefData)
         * To cover all cases, return a concrete value if the requested 
         * statName is one of those 3, otherwise return a default value.
         */
        public double GetWeight(string profession, string stat)
        {
            // The profession is used as the definition id. No null check is made, so an unknown
            // profession fails on the switch below.
            StatWeightDefData def = GetDefinition(profession);

            switch (stat)
            {
                case "hp":
                    return def.hp;
                case "dps":
                    return def.dps;
                case "armor":
                    return def.armor;
                default:
                    // An unknown stat weighs 0, so it adds nothing to a weighted sum.
                    Log.Error("StatWeightsDefModel - missing implementation for stat: " + stat);
                    return 0;
            }
        }
    }
}

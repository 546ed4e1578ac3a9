/*
 * Static switches for per-area logging. All start false: FightsCalculator explicitly, the rest by
 * default.
 */
namespace DalleMex.FightCore
{
    public static class Logs
    {
        public static bool FightsCalculator = false;

        public static bool Fight;
        public static bool FightDataCombinator;
        public static bool Unit;
        public static bool Skill;
        public static bool Item;
        public static bool Buff;
        public static bool Stat;
    }
}

/*
 * Holds the intro-fight row as loaded and the table wrapper around its list. TutorialModel reads
 * the first row and turns its hero, weapon, level, star and pool fields into the intro squad.
 */
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [System.Serializable]
    public class IntroFightDefData : EnemyDefData, IDefItem
    {
        /// <summary>
        /// Comma-separated hero ids. Each one is paired with the weapons entry at the same index.
        /// </summary>
        public string player_heroes;
        public string weapons;
        public int player_heroes_level;
        public int player_heroes_stars;
        public int weapons_level;
        public string hero_in_pool;

        public IntroFightDefData()
        {
        }

        public new void Parse()
        {
            base.Parse();
        }
    }

    [System.Serializable]
    public struct IntroFightsDefData : DefData<IntroFightDefData>
    {
        public System.Collections.Generic.List<IntroFightDefData> IntroFight;

        public System.Collections.Generic.List<IntroFightDefData> Data
        {
            get
            {
                return IntroFight;
            }
            set
            {
                IntroFight = value;
            }
        }
    }
}

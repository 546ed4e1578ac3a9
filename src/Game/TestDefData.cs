/*
 * Describes one fight test as read from definition data: comma-separated strings for heroes, up to
 * three enemy waves and backgrounds, plus levels, stars, a random seed and a fight offset. Parse
 * must run before the array fields are used, because it turns each string into an array of ids.
 * TestFightBehaviour reads those arrays to build the teams.
 */
using System;
using DalleMex.CatsApplication;
using DalleMex.FightCore;

namespace DalleMex.Game
{
    [Serializable]
    public class TestDefData : Definition, IDefItem
    {
        public String id;
        public String heroes;
        public String enemies;
        public String enemies2;
        public String enemies3;
        public int heroes_level;
        public int enemies_level;
        public int heroes_stars;
        public int enemies_stars;
        public int random_seed;
        public String backgrounds;
        public String fight_offset;

        public String[] BackgroundIds;
        public String[] EnemyIds;
        public String[] EnemyIds2;
        public String[] EnemyIds3;
        public String[] HeroIds;

        public string Id
        {
            get { return id; }
        }
        
        public int DefId
        {
            // Parsed again on every access. Throws FormatException if id is not numeric.
            get { return Int32.Parse(id); }
        }

        public void Parse()
        {
            BackgroundIds = ParseUtils.GetArrayFromCommaString(backgrounds);
            EnemyIds = ParseUtils.GetArrayFromCommaString(enemies);
            // The second and third waves are optional: a null string becomes an empty array, and
            // TestFightBehaviour checks these arrays by their Length.
            EnemyIds2 = enemies2 == null ? new string[0] : ParseUtils.GetArrayFromCommaString(enemies2);
            EnemyIds3 = enemies3 == null ? new string[0] : ParseUtils.GetArrayFromCommaString(enemies3);
            HeroIds = ParseUtils.GetArrayFromCommaString(heroes);
        }
        
    }
}

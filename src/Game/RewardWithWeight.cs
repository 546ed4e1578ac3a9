/*
 * Reward containers: a reward paired with a min-max level range, plus a weighted variant filled by
 * EnemyDefData's reward parsing.
 */
namespace DalleMex.Game {
    public class LevelRange
    {
        public int MinLevel;
        public int MaxLevel;
    }
    
    public class RewardWithLevelRange
    {
        public Reward Reward;
        public LevelRange LevelRange;
    }

    public class RewardWithWeight : RewardWithLevelRange
    {
        public int Weight;
    }
}

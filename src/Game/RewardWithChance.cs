/*
 * Level-ranged reward that adds an integer Chance.
 */
namespace DalleMex.Game {
    public class RewardWithChance : RewardWithLevelRange {
        public int Chance;
    }
}

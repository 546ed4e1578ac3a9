/*
 * Shared area settings: line count, range and the name of an AoECenter value.
 */
namespace DalleMex.FightCore
{
    public class AoESkillData : SpecialSkillData
    {
        public int NumberOfLines;
        public int AoERange;
        public string AoECenter;
    }
}

/*
 * Builds a Unit from UnitData in two steps. FromData sets team, facing, start position, element,
 * profession and items. AddSkillsToUnit later adds one skill per SkillData in unit.Data.Skills.
 * Fight and Id are left to the caller, and so is calling Init.
 */
namespace DalleMex.FightCore
{
    public static class UnitFactory
    {
        public static Unit FromData(UnitData unitData)
        {
            var unit = new Unit(unitData);
            unit.Team = unitData.Team;
            unit.Mover.IsLookingLeft = unitData.IsLookingLeft;
            // The cast truncates toward zero, so -3.9 becomes -3.
            unit.Mover.SetStartPosition((int)unitData.X);
            unit.ElementType = FightUtils.ToEnum<ElementType>(unitData.Element);
            unit.ProfessionType = FightUtils.ToEnum<ProfessionType>(unitData.Profession);

            foreach (var itemData in unitData.Items)
            {
                Item item = ItemFactory.FromData(itemData);
                unit.Items.AddItem(item);
            }

            return unit;
        }
        
	
        public static void AddSkillsToUnit(Unit unit)
        {
            foreach (var skillData in unit.Data.Skills)
            {
                var skill = SkillFactory.GetSkillForSkillData(skillData);
                unit.SkillManager.AddSkill(skill);
            }
        }
    }
}

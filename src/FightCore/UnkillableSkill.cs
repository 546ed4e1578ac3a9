/*
 * Passive skill that keeps its owner alive by restoring HP to 1 after any damage event that leaves
 * the owner at or below zero.
 */
namespace DalleMex.FightCore
{
    public class UnkillableSkill : Skill, IPassiveSkill
    {
        private UnkillableSkillData _data;

        public override void SetData(SkillData data)
        {
            base.SetData(data);
            _data = data as UnkillableSkillData;
        }

        public override void AddToUnit(Unit unit)
        {
            base.AddToUnit(unit);
            Fight.Events.UnitReceivedDamage.Add(OnUnitDamageReceived);
        }

        private void OnUnitDamageReceived(Unit unit, Projectile projectile, Skill skill, DamageResult damageResult)
        {
            // The check follows the damage event, so it corrects HP after the hit: for example, a
            // hit that leaves Hp at -15 ends with Hp at 1.
            if (unit.Equals(Unit) && unit.Stats.Hp <= 0)
            {
                unit.Stats.Hp = 1;
            }
        }
    }
}

/*
 * Adds bonus damage to Basic skill hits made by the carrier.
 */
namespace DalleMex.FightCore
{
	public class TrueDamage : CustomBuff
	{
		public TrueDamage():base()
		{
		}

		public override void OnAdded()
		{
			base.OnAdded();
			Unit.Fight.Events.UnitTrueDamageBonus.Add(OnUnitReceivedDamage);
		}

		public override void OnRemoved()
		{
			base.OnRemoved();
			Unit.Fight.Events.UnitTrueDamageBonus.Remove(OnUnitReceivedDamage);
		}

		private void OnUnitReceivedDamage(Unit unit, Projectile projectile, Skill skill, DamageResult damageResult, DamageParameters damageParameters, Signal<double> bonusDamage)
		{
			// The check is on the skill's owner, not the damaged unit; the bonus is NonBonusDamage
			// times Value, so 100 and 0.2 give 20.
			if (skill.Unit == Unit && skill.IsTriggerSkillType(TriggerSkillType.Basic))
			{
				var calculatedValue = damageResult.NonBonusDamage * Value;
				bonusDamage.Dispatch(calculatedValue);
			}
		}
	}
}

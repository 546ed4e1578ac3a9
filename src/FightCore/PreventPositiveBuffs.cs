/*
 * Blocks positive buffs on its carrier while attached by answering false on the response signal of
 * UnitBeforeReceiveBuff.
 */
using DalleMex.FightCore;

namespace DalleMex.FightCore
{
	public class PreventPositiveBuffs : CustomBuff
	{
		public PreventPositiveBuffs():base() {
		}


		public override void OnAdded()
		{
			base.OnAdded();
			
			Unit.Fight.Events.UnitBeforeReceiveBuff.Add(OnUnitBeforeReceiveBuff);
		}
		
		public override void OnRemoved()
		{
			Unit.Fight.Events.UnitBeforeReceiveBuff.Remove(OnUnitBeforeReceiveBuff);
			
			base.OnRemoved();
		}
		
		private void OnUnitBeforeReceiveBuff(Unit unit, Buff buff, Signal<bool> responseCanBeAdded)
		{
			// The event fires for every unit in the fight, so only buffs aimed at the carrier are
			// refused.
			if (unit == Unit && buff.IsPositive)
			{
				responseCanBeAdded.Dispatch(false);
			}
		}

	}
}

/*
 * Lets buffs steer a unit's target choice: the base class registers itself with the unit's AI
 * targeting while attached and unregisters on removal, and each subclass only sets which
 * TargetingPriority it stands for.
 */
namespace DalleMex.FightCore
{
	public class BaseTargetingBuff:CustomBuff
	{
		public TargetingPriority Focus;
		public int Priority;

		public BaseTargetingBuff() : base()
		{
		}

		public override void OnAdded()
		{
			base.OnAdded();
			Unit.AI.Targeting.AddTargeting(this);
		}

		public override void OnRemoved()
		{
			Unit.AI.Targeting.RemoveTargeting(this);
			base.OnRemoved();
		}	
	}

	public class TargetingBuffElementalAdvantage : BaseTargetingBuff
	{
		public override void OnAdded()
		{
			// Focus is set before base.OnAdded so the buff already carries its priority when
			// AddTargeting receives it.
			Focus = TargetingPriority.ElementalAdvantage;
			base.OnAdded();
		}
	}

	public class TargetingBuffHighestDps : BaseTargetingBuff
	{
		public override void OnAdded()
		{
			Focus = TargetingPriority.HighestDps;
			base.OnAdded();
		}
	}

	public class TargetingBuffLowestHp : BaseTargetingBuff
	{
		public override void OnAdded()
		{
			Focus = TargetingPriority.LowestHp;
			base.OnAdded();
		}
	}

	public class TargetingBuffNearestRanger : BaseTargetingBuff
	{
		public override void OnAdded()
		{
			Focus = TargetingPriority.Ranger;
			base.OnAdded();
		}
	}

	public class TargetingBuffNearestSupport : BaseTargetingBuff
	{
		public override void OnAdded()
		{
			Focus = TargetingPriority.Support;
			base.OnAdded();
		}
	}
}

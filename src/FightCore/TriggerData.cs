/*
 * A trigger configuration struct and its four enums; each enum starts at None = 0, so a default
 * TriggerData has None in every enum field, a zero limit, delay and value, and null status sets.
 */
using System.Collections.Generic;

namespace DalleMex.FightCore
{
	public struct TriggerData
	{
		public Trigger _trigger;
		public TriggerSkillType _triggerSkillType;
		public TriggerTarget _triggerTarget;
		public TriggerSource _triggerSource;
		/// <summary>
		/// These are reference fields inside a struct, so both default and new TriggerData leave
		/// the two sets null until they are created, and Add or Contains on them would throw.
		/// </summary>
		public HashSet<TriggerStatus> _triggerTargetStatus;
		public HashSet<TriggerStatus> _triggerSourceStatus;

		public int _triggerLimit;
		public double _triggerDelay;

		public double _triggerValue;
	}
	
	public enum TriggerSkillType
	{
		None,
		Any,
		Basic,
		Special,
		Passive,
		BasicOrSpecial
	}
	
	public enum TriggerSource
	{
		None,
		Self,
		Target,
		Friend,
		Enemy,
		Any
	}
	
	public enum TriggerStatus
	{
		None,
		Frozen,
		Silenced,
		Rooted,
		Taunted,
		Feared,
		Stunned,
		Fire,
		Water,
		Metal,
		Sun,
		Moon,
		Warrior,
		Ranger,
		Mage,
		Support,
		Poisoned
	}
	
	public enum TriggerTarget
	{
		None,
		Self,
		Target,
		Friend,
		Enemy,
		Any
	}
}

/*
 * Request to show damage text for a DamageResult at a 2D position.
 */
namespace DalleMex.Presentation
{
	using FightCore;
	using UnityEngine;
	using Common;

	public struct ShowDamageTextRequestedEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public DamageResult DamageResult;
		public Vector2 Position;
	}
}

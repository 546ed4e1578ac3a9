/*
 * Request to show healing text for a HealingResult at a 2D position.
 */
namespace DalleMex.Presentation
{
	using FightCore;
	using UnityEngine;
	using Common;

	public struct ShowHealTextRequestedEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public HealingResult HealingResult;
		public Vector2 Position;
	}
}

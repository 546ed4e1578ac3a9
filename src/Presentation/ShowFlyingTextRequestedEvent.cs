/*
 * Request to show flying text at a 2D position within a loop.
 */
namespace DalleMex.Presentation
{
	using UnityEngine;
	using Common;

	public struct ShowFlyingTextRequestedEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public string Text;
		public Vector2 Position;
	}
}

/*
 * Camera move request with target X, duration, DOTween ease and a completion signal.
 */
namespace DalleMex.Presentation
{
	using Common;
	using DG.Tweening;

	public struct CameraMoveRequestedEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public float X;
		public float Duration;
		public Ease Ease;
		public Signal SignalOnCompleted;
	}
}

/*
 * Camera zoom request with target zoom, duration, DOTween ease, loop type and count, delay, and a
 * completion signal.
 */
namespace DalleMex.Presentation
{
	using Common;
	using DG.Tweening;

	public struct CameraZoomRequestedEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public float Zoom;
		public float Duration;
		public Ease Ease;
		public Signal SignalOnCompleted;
		public LoopType LoopType;
		public int Loops;
		public float Delay;
	}
}

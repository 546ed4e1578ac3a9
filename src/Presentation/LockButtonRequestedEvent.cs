/*
 * Request to lock a named button in a scene, with lock icon visibility and a reason.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct LockButtonRequestedEvent : IEvent
	{
		public string Name;
		public string Scene;
		public bool IsLockIconVisible;
		public string Reason;
	}
}

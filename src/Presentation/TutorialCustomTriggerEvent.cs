/*
 * Tutorial trigger event carrying a custom action as a string, with no loop.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct TutorialCustomTriggerEvent : IEvent
	{
		public string TriggerAction;
	}
}

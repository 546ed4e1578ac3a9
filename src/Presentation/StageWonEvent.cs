/*
 * Event for a won stage, naming the stage by its string id.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct StageWonEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public string StageId;
	}
}

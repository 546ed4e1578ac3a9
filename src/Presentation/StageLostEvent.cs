/*
 * Event for a lost stage, naming the stage by its string id.
 */
namespace DalleMex.Presentation
{
	using Common;

	public struct StageLostEvent : IEvent
	{
		public CoreLoop CoreLoop;
		public string StageId;
	}
}

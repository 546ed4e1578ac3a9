using System;

namespace DalleMex.CatsApplication
{
	/// <summary>
	/// Payload for the event type "tutorial_step".
	/// </summary>
	[Serializable]
	public class TutorialStepTrackData : TrackData
	{
		public const string EventType = "tutorial_step";
		public int TutorialVersion;
		public string StepId;
		public string StepGroup;
		public string StepTriggerType;
	}
}

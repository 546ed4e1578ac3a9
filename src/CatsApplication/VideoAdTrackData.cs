using System;

namespace DalleMex.CatsApplication
{
	/// <summary>
	/// Payload for the event type "video_ad", holding an action and a placement.
	/// </summary>
	[Serializable]
	public class VideoAdTrackData : TrackData
	{
		public const string EventType = "video_ad";
		public string Action;
		public string Placement;
	}
}

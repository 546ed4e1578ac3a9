/*
 * Tracking payload with no fields; only its event type is sent as meaning.
 */
using System;

namespace DalleMex.CatsApplication
{
	[Serializable]
	public class SyncTrackData : TrackData
	{
		public const string EventType = "sync";
	}
}

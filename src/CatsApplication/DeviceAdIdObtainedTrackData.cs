/*
 * Serializable tracking payload for an obtained advertising id, with its id type and a Disabled
 * flag.
 */
using System;

namespace DalleMex.CatsApplication
{
	[Serializable]
	public class DeviceAdIdObtainedTrackData : TrackData
	{
		public const string EventType = "device_ad_id_obtained";
		public string DeviceAdId;
		public string IdType;
		public bool Disabled;
	}
}

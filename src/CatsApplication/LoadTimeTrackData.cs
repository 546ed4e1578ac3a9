/*
 * Serializable load-time event for one measured step: action, name, order, final flag, step and
 * total durations in seconds, and the device capabilities.
 */
using System;

namespace DalleMex.CatsApplication
{
	[Serializable]
	public class LoadTimeTrackData : TrackData
	{
		public const string EventType = "load_time";
		public string Action;
		public string StepName;
		public int StepOrder;
		public bool IsFinal;
		public float TotalTime;
		public float StepTime;
		public string Uuid;
		public CapabilitiesTrackData Capabilities;
	}
}

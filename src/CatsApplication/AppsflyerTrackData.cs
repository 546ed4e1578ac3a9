/*
 * Serializable tracking payload that pairs an attribution id with its raw data string.
 */
using System;

namespace DalleMex.CatsApplication
{
	[Serializable]
	public class AppsflyerTrackData : TrackData
	{
		public const string EventType = "appsflyer";
		public string AppsflyerId;
		public string AppsflyerData;
	}
}

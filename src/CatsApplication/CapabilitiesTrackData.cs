/*
 * Serializable snapshot of the device: operating system and version, screen resolution and
 * density, language, model, and system and graphics memory sizes.
 */
using System;

namespace DalleMex.CatsApplication
{
	[Serializable]
	public class CapabilitiesTrackData : TrackData
	{
		public const string EventType = "capabilities";
		public string Os;
		public string OsVersion;
		public int ResolutionX;
		public int ResolutionY;
		public float Dpi;
		public string Language;
		public string DeviceModel;
		public int SystemMemorySize;
		public int GraphicsMemorySize;
	}
}

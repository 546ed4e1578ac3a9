/*
 * Collects screen, OS, device, memory and language information from Unity and sends it to
 * TrackingModel as a "capabilities" event when Start is called. GetData builds a fresh snapshot on
 * each call.
 */
using UnityEngine;
using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
	public class CapabilitiesModel
	{
		private readonly TrackingModel _trackingModel;

		public CapabilitiesModel(TrackingModel trackingModel)
		{
			_trackingModel = trackingModel;
		}

		public void Start()
		{
			TrackEvent();
		}

		public CapabilitiesTrackData GetData()
		{
			// Resolution comes from Screen.currentResolution, the display's current resolution,
			// rather than the game window size.
			var data = new CapabilitiesTrackData
			{
				ResolutionX = Screen.currentResolution.width, 
				ResolutionY = Screen.currentResolution.height, 
				Dpi = Screen.dpi, 
				Os = Application.platform.ToString(), 
				OsVersion = SystemInfo.operatingSystem, 
				DeviceModel = SystemInfo.deviceModel,
				SystemMemorySize = SystemInfo.systemMemorySize, 
				GraphicsMemorySize = SystemInfo.graphicsMemorySize,
				Language = Application.systemLanguage.ToString(),
			};
			
			return data;
		}

		private void TrackEvent()
		{
			_trackingModel.TrackEvent("capabilities", GetData());
		}
	}
}

/*
 * Takes finished load-time measurements from LoadTimeTracker on each tick and posts each one, with
 * the device capabilities attached, as a load-time event through TrackingModel. Each record it
 * sends is marked tracked, so later ticks skip it. The sender adds itself to the tickables when it
 * is built and removes itself once it has sent the record flagged final.
 */
using System.Collections.Generic;
using DalleMex.Common;

namespace DalleMex.CatsApplication
{
	public class LoadTimeEventSender : ITickable
	{
		private readonly CapabilitiesTrackData _capabilitiesData;
		private readonly TrackingModel _trackingModel;
		private readonly ModelsContainer _modelsContainer;

		public LoadTimeEventSender(CapabilitiesModel capabilitiesModel, TrackingModel trackingModel, ModelsContainer modelsContainer)
		{
			// Capabilities are read once here, and the same object is attached to every event.
			_capabilitiesData = capabilitiesModel.GetData();
			_trackingModel = trackingModel;
			_modelsContainer = modelsContainer;
			_modelsContainer.AddTickable(this);
		}

		public void Tick()
		{
			List<TimeRecord> timeRecords = LoadTimeTracker.GetReadyRecords();
			foreach (TimeRecord record in timeRecords)
			{
				TrackEvent(record.Action.ToString(), record.Step.ToString(), record.Order, record.IsFinal, record.TotalTime, record.StepTime);
				// Marking records inside the loop is fine, because GetReadyRecords returns a new
				// list and not the tracker's dictionary.
				LoadTimeTracker.SetTracked(record.Step);

				if (record.IsFinal)
				{
					// The rest of the current batch is still sent after removal.
					_modelsContainer.RemoveTickable(this);
				}
			}
		}

		private void TrackEvent(string action, string stepName, int stepOrder, bool isFinal, float totalTime, float stepTime)
		{
			LoadTimeTrackData data = new LoadTimeTrackData();
			data.Capabilities = _capabilitiesData;
			data.Action = action;
			data.StepName = stepName;
			data.StepOrder = stepOrder;
			data.IsFinal = isFinal;
			data.TotalTime = totalTime;
			data.StepTime = stepTime;
			_trackingModel.TrackEvent(LoadTimeTrackData.EventType, data);
		}
	}
}

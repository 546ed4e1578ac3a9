/*
 * Static stopwatch for load steps. StartCounting records a step's start time and sequence number,
 * and StopCounting fills in its durations. GetReadyRecords and SetTracked together let a sender
 * pick up each stopped record exactly once. All state is static and shared by every caller;
 * Dispose clears it and moves the time origin to the current moment.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.CatsApplication
{
	public class LoadTimeTracker
	{
		private static Dictionary<LoadStep, TimeRecord> _times = new Dictionary<LoadStep, TimeRecord>();
		private static float _timeOffset = 0.0f;
		private static int _stepOrder = 0;
		
		public static void StartCounting(LoadAction action, LoadStep step, bool isFinal = false)
		{
			// Each step is timed only once per reset. A second start is ignored and does not
			// advance the order counter.
			if (_times.ContainsKey(step))
			{
				return;
			}
			
			TimeRecord record = new TimeRecord();
			record.Action = action;
			record.Step = step;
			record.Order = _stepOrder;
			record.IsFinal = isFinal;
			record.StartTime = GetTime();
			_stepOrder += 1;

			// The splash step is measured from the last reset, or from startup while the offset is
			// zero, and not from this call. For example, a reset at 12.0 s and a stop at 14.0 s
			// give a StepTime of 2.0 and a TotalTime of 2.0.
			if (step == LoadStep.ShowSplash)
			{
				record.StartTime = _timeOffset;
			}
			
			_times.Add(step, record);
			Debug.Log("Start: " + step);
		}

		private static float GetTime()
		{
			return Time.realtimeSinceStartup;
		}
		
		public static void StopCounting(LoadStep step)
		{
			// Throws KeyNotFoundException if the step was never started. A second stop is ignored.
			TimeRecord record = _times[step];
			if(record.Stopped)
			{
				return;
			}
			
			float currentTime = GetTime();
			record.StepTime = currentTime - record.StartTime;
			// TotalTime counts from the last Dispose, or from startup if Dispose has not been
			// called.
			record.TotalTime = currentTime - _timeOffset;
			record.Stopped = true;
			_times[step] = record; 
			
			Debug.Log("End: " + step + ", duration: " + record.StepTime);
		}

		public static List<TimeRecord> GetReadyRecords()
		{
			List<TimeRecord> list = new List<TimeRecord>();
			foreach (KeyValuePair<LoadStep, TimeRecord> pair in _times)
			{
				if (pair.Value.Tracked)
				{
					continue;
				}
				
				if (pair.Value.Stopped)
				{
					list.Add(pair.Value);
				}
			}

			return list;
		}

		public static void SetTracked(LoadStep step)
		{
			TimeRecord record = _times[step];
			record.Tracked = true;
			_times[step] = record;
		}

		public static void Dispose()
		{
			_stepOrder = 0;
			_times.Clear();
			_timeOffset = GetTime();
		}
	}
}

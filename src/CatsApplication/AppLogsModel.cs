/*
 * Forwards application log messages to a remote error log endpoint as form-posted JSON, filtered
 * by the level set in game settings. The constructor registers the instance as a writer with
 * Log.Logger. OnLogMessage takes Unity LogType values, and the Debug, Warning and Error writer
 * methods take messages; each checks the configured ErrorLogLevel, maps the message to a LogLevel
 * and calls SendAppLog. SendAppLog adds the player id, client version, platform and device model,
 * and Send posts the record only when an ErrorLogUrl is set.
 */
using System;
using UnityEngine;
using DalleMex.Common;
using DalleMex.GameSettings;
using DalleMex.Libraries.Backend;
using DalleMex.Libraries.Logging;

namespace DalleMex.CatsApplication
{
	public class AppLogsModel : IWriter, IDisposable
	{
		private readonly ISession _session;
		private readonly IBackendFacade _backend;
		private readonly GameSettings.GameSettings _gameSettings;
		private readonly string _platform;
		private readonly string _deviceInfo;

		public AppLogsModel(ISession session, IBackendFacade backend,GameSettings.GameSettings gameSettings)
		{
			LogLevel = LogLevel.Debug;
			_gameSettings = gameSettings;
			_session = session;
			_backend = backend;
			_platform = Application.platform.ToString();
			_deviceInfo = SystemInfo.deviceModel;
			
			Log.Logger.AddWriter(this);
		}

		public void OnLogMessage(string description, string stackTrace, LogType type, string uuid)
		{
			try
			{
				// Filtering uses the configured ErrorLogLevel from game settings, not this
				// writer's own LogLevel property.
				if (!CompareLogLevel(type, _gameSettings.ErrorLogLevel))
				{
					return;
				}
                
				// Every type that passes the filter is mapped here; LogType.Log never reaches this
				// point because CompareLogLevel rejects it at every threshold.
				var toSaveErrorType = LogLevel.None;
				switch (type) {
					case LogType.Assert:
					case LogType.Error:
					case LogType.Exception:
						toSaveErrorType = LogLevel.Error;
						break;
					
					case LogType.Warning:
						toSaveErrorType = LogLevel.Warning;
						break;
				}
				
				SendAppLog(type.ToString(), description, stackTrace, toSaveErrorType, uuid);	
			}
			catch
			{}
		}

		private void SendAppLog(string code, string description, string stackTrace, LogLevel logLevel, string uuid)
		{
			// A player id of 0 is treated as not yet known and is reported as "unknown".
			string playerId = _session.playerId == 0 ? "unknown" : _session.playerId.ToString();
			string version = _gameSettings.Version;
			
			// The level is sent twice, as the enum's integer value and as its name, so
			// LogLevel.Warning yields its number string and "Warning".
			AppLogData data = new AppLogData
			{
				playerId = playerId,
				code = code,
				clientVersion = version,
				description = description,
				stack = stackTrace,
				platform = _platform,
				deviceInfo = _deviceInfo,
				logLevel = ((int)logLevel).ToString(),
				logLevelString = logLevel.ToString(),
				uuid = uuid
			};
			
			Send(data);
		}

		/// <summary>
		/// Returns whether logType passes the threshold logLevel. Thresholds widen from Error
		/// (Assert, Error, Exception) to Warning (adds Warning) to Debug (everything except
		/// LogType.Log), and None or any other value rejects all.
		/// </summary>
		private bool CompareLogLevel(LogType logType, LogLevel logLevel)
		{
			switch (logLevel)
			{
				case LogLevel.None:
					return false;
				case LogLevel.Error:
					return logType == LogType.Assert || logType == LogType.Error || logType == LogType.Exception;
				case LogLevel.Warning:
					return logType == LogType.Assert || logType == LogType.Error || logType == LogType.Exception || logType == LogType.Warning;
				case LogLevel.Debug:
					return logType != LogType.Log;

				default:
					return false;
			}
		}

		#region IWriter

		public LogLevel LogLevel { get; set; }

		public void Debug<S>(S message, string uuid)
		{
			// Debug messages are sent only when the configured threshold is exactly Debug.
			if (_gameSettings.ErrorLogLevel != LogLevel.Debug)
			{
				return;
			}
			SendAppLog("Debug", message.ToString(), string.Empty, LogLevel.Debug, uuid);
		}

		public void Warning<S>(S message, string uuid)
		{
			if (!CompareLogLevel(LogType.Warning, _gameSettings.ErrorLogLevel))
			{
				return;
			}
			SendAppLog("Warning", message.ToString(), string.Empty, LogLevel.Warning, uuid);
		}

		public void Error<S>(S message, string uuid)
		{
			if (!CompareLogLevel(LogType.Error, _gameSettings.ErrorLogLevel))
			{
				return;
			}
			SendAppLog("Error", message.ToString(), string.Empty, LogLevel.Error, uuid);
		}

		#endregion

		private void Send(AppLogData data)
		{
			string url = _gameSettings.ErrorLogUrl;

			if (string.IsNullOrEmpty(url))
			{
				return;
			}
			
			RequestData requestData = new RequestData(url);
			requestData.RequestType = RequestType.POST_FORM;

			// The whole record travels in a single LOG form field as JSON.
			requestData.AddFormData("LOG", JsonUtility.ToJson(data));

			// No response callback is passed, so the outcome of the post is not observed here.
			_backend.SendPostRequest(requestData, null);
		}

		private void OnRequestResponseHandler(object sender, RequestRespondedEventArgs eventArgs)
		{}
		
		#region IDisposable

		public void Dispose()
		{}

		#endregion
	}
}

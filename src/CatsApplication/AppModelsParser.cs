/*
 * Converts app model data between JSON and ModelsStore, and feeds initial data envelopes into the
 * store. _map ties each model name to the session data type used for deserializing, and only the
 * player profile is registered here. While subscribed, every initial data envelope that implements
 * IInitialDataEnvelope is loaded under its Type. The subscription ends in OnProgressLoaded or in
 * Dispose.
 */
using DalleMex.Common;
using DalleMex.Libraries.Backend;
using System;
using System.Collections.Generic;

namespace DalleMex.CatsApplication
{
	public class AppModelsParser : IDisposable
	{
		private readonly ModelsStore _appModelsStore;
		private readonly IJsonParser _jsonParser;
		private readonly InitialDataParser _initialDataParser;
		private readonly EventAggregator _eventAggregator;
		private readonly Dictionary<string, Type> _map = new Dictionary<string, Type>();

		public AppModelsParser(EventAggregator eventAggregator, ModelsStore appModelsStore, InitialDataParser initialDataParser, IJsonParser jsonParser)
		{
			_eventAggregator = eventAggregator;
			_appModelsStore = appModelsStore;
			_jsonParser = jsonParser;
			_initialDataParser = initialDataParser;
			_initialDataParser.InitialDataParsed += OnInitialDataParsedHandler;
			
			_map.Add(PlayerProfileEnvelope.Name, typeof(PlayerProfileSessionData));

			_eventAggregator.RegisterOnce<ApplicationFlow.ProgressLoadedEvent>(OnProgressLoaded, HandlerPriority.NORMAL);
		}

		private void OnInitialDataParsedHandler(object sender, DataParsedEventArgs e)
		{
			foreach (InitialDataEnvelope item in e.Data)
			{
				// Envelopes that do not implement the interface are skipped.
				var iData = item as IInitialDataEnvelope;
				if (iData != null)
				{
					_appModelsStore.Load(iData.Type, iData.GetData());
				}
			}
		}

		public void ParseFromJson(string appModel, string json)
		{
			try
			{
				// A model name with no map entry throws KeyNotFoundException, which the catch
				// logs, so nothing is loaded for it.
				var t = _map[appModel];

				var iData = _jsonParser.DeserializeObject(json, t) as ISessionData;
				_appModelsStore.Load(appModel, iData);
			}
			catch (Exception e)
			{
				Log.Error("Error: "+e.Message);
			}
		}

		public string GetJsonData(string appModel)
		{
			var sd = _appModelsStore.ExportData(appModel);
			var json = _jsonParser.SerializeObject(sd);
			return json;
		}

		private void OnProgressLoaded(ApplicationFlow.ProgressLoadedEvent evt)
		{
			_initialDataParser.InitialDataParsed -= OnInitialDataParsedHandler;
		}

		#region IDisposable
		public void Dispose()
		{
			_eventAggregator.Unregister<ApplicationFlow.ProgressLoadedEvent>(OnProgressLoaded);
			// Removing a handler that is no longer attached has no effect in C#, so this also
			// works after OnProgressLoaded has run.
			_initialDataParser.InitialDataParsed -= OnInitialDataParsedHandler;
		}
		#endregion
	}
}

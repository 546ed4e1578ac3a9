/*
 * Saves and restores registered app models as JSON files in local storage, with one file named
 * after each model id plus ".json". RegisterAppModel adds ids to the list that the bulk load and
 * save walk, while the JSON conversion itself is done by AppModelsParser.
 */
using DalleMex.Common;
using System.Collections.Generic;

namespace DalleMex.CatsApplication
{
	public class AppModelsDeviceStore : IModelsDeviceStore
	{
		private readonly ILocalStore _localStore;
		private readonly AppModelsParser _appModelsParser;
		private readonly List<string> _modelIds = new List<string>();

		public AppModelsDeviceStore(ILocalStore localStore, AppModelsParser appModelsParser)
		{
			_localStore = localStore;
			_appModelsParser = appModelsParser;
		}

		public void RegisterAppModel(string modelId)
		{
			// Ids are not checked for duplicates, so an id registered twice is loaded and saved
			// twice.
			_modelIds.Add(modelId);
		}

		public void LoadFromLocalStore()
		{
			foreach (var item in _modelIds)
			{
				var jsonData = _localStore.LoadJson($"{item}.json");

				// An empty result is skipped, leaving that model as it is.
				if (jsonData != string.Empty)
				{
					_appModelsParser.ParseFromJson(item, jsonData);
				}
			}
		}

		public void SaveToLocalStore(string model)
		{
			var json = _appModelsParser.GetJsonData(model);
			_localStore.SaveTxt($"{model}.json", json);
		}

		public void SaveToLocalStore()
		{
			foreach (var item in _modelIds)
			{
				SaveToLocalStore(item);
			}
		}
	}
}

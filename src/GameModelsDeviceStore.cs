/*
 * Keeps game progress on the device as progress.json through ILocalStore. Loading reads the file
 * and passes it to GameModelsParser.ParseFromJson, and saving asks the parser for the current JSON
 * and writes it.
 */
using DalleMex.Common;
using DalleMex.CatsApplication;
using DalleMex.Game;

public class GameModelsDeviceStore : IModelsDeviceStore
{
    private readonly GameModelsParser _gameModelsParser;
    private readonly ILocalStore _localStore;

    public GameModelsDeviceStore(ILocalStore localStore, GameModelsParser gameModelsParser)
    {
        _localStore = localStore;
        _gameModelsParser = gameModelsParser;
    }

    public void LoadFromLocalStore()
    {
        string progressData = _localStore.LoadJson("progress.json");
        _gameModelsParser.ParseFromJson(progressData);
    }

    /// <summary>
    /// Writes the full progress file, whichever model is named.
    /// </summary>
    public void SaveToLocalStore(string model)
    {
        SaveToLocalStore();
    }
    
    public void SaveToLocalStore()
    {
        string json = _gameModelsParser.GetJsonData();
        _localStore.SaveTxt("progress.json", json);
    }
}

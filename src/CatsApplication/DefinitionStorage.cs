/*
 * Stores definition models by string id and fans loading and parsing out to them. AddModel names
 * each model after its id, and a repeated id replaces the earlier model. Models can be fetched,
 * listed, loaded by sheet id, or parsed together.
 */
using System.Collections.Generic;

namespace DalleMex.CatsApplication
{
    public class DefinitionStorage
    {
        private readonly Dictionary<string, IDefModel> _defModels;

        public DefinitionStorage()
        {
            _defModels = new Dictionary<string, IDefModel>();
        }

        public void AddModel(string idModel, IDefModel model)
        {
            model.ModelName = idModel;
            _defModels[idModel] = model;
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown id.
        /// </summary>
        public IDefModel GetModel(string idModel)
        {
            return _defModels[idModel];
        }

        /// <summary>
        /// An unknown sheet id is ignored silently here.
        /// </summary>
        public void LoadFromJson(string sheetId, string data)
        {
            if (_defModels.ContainsKey(sheetId))
            {
                _defModels[sheetId].LoadFromJson(data);
            }
        }

        public void LoadFromSqlite(string sheetId, ISqlDefinitionDownloader sqliteDownloader)
        {
            // Unlike LoadFromJson, an unknown sheet id throws KeyNotFoundException.
            _defModels[sheetId].LoadFromSqlite(sqliteDownloader);
        }

        public List<IDefModel> GetModels()
        {
            List<IDefModel> result = new List<IDefModel>();
            foreach (var keyValuePair in _defModels)
            {
                result.Add(keyValuePair.Value);
            }

            return result;
        }

        public void Parse()
        {
            foreach (var keyValuePair in _defModels)
            {
                keyValuePair.Value.Parse();
            }
        }
    }
}

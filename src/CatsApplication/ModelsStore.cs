/*
 * Registry of session models keyed by string id. It loads session data into a model and exports
 * that data back out.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.CatsApplication
{
    public class ModelsStore
    {
        #region Variables
        private readonly Dictionary<string, ISessionModel> _sessionModelsDictionary = new Dictionary<string, ISessionModel>();
        #endregion

        #region Public
        public void AddModel(string idModel, ISessionModel sessionModel) {
            // Uses indexer assignment, so adding an id again replaces the earlier model.
            _sessionModelsDictionary[idModel] = sessionModel;
          }

        public ISessionModel GetModel(string idModel) {
            // An unknown id throws KeyNotFoundException.
            return _sessionModelsDictionary[idModel];
        }

        public void Load(string key, ISessionData sessionData)
        {
            // Data for an unregistered key is silently dropped, unlike ExportData, which throws
            // for an unknown id.
            if (_sessionModelsDictionary.ContainsKey(key))
            {
                _sessionModelsDictionary[key].Load(sessionData);
            }
        }

        public ISessionData ExportData(string modelId) {
            if (!_sessionModelsDictionary.ContainsKey(modelId)) {
                throw new Exception("ModelsStore.ExportData missing modelId: " + modelId);
            }
            return _sessionModelsDictionary[modelId].ExportData();
          }
        #endregion
    }
}

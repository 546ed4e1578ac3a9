/*
 * Holds one table of definitions of type P inside a DefData wrapper T and looks them up by id. The
 * table comes from JSON, from SetData, or has its Data list replaced from SQLite or a list, and
 * Parse then runs each item's own parsing. Lookups scan the list in order and return the first
 * match or null, logging a miss.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.CatsApplication
{
    public class DefModel<T, P> : IDefModel where T : DefData<P> where P : Definition, IDefItem, new()
    {
        protected T _table;
        public string ModelName { get; set; }

        public virtual void LoadFromJson(string jsonData)
        {
            try
            {
                // On a parse exception _table keeps its previous value and the error is only
                // logged.
                _table = JsonUtility.FromJson<T>(jsonData);
            }
            catch (System.Exception ex)
            {
                Log.Error("deserialize [" + ModelName + "] definitions error: " + ex.Message);
            }
        }

        public virtual void LoadFromSqlite(ISqlDefinitionDownloader sqliteDownloader)
        {
            // Replaces only the Data list, so _table must already exist from LoadFromJson or
            // SetData.
            _table.Data = sqliteDownloader.Query<P>(ModelName);
        }

        public void SetData(T tableData)
        {
            _table = tableData;
        }

        public void LoadFromList(List<P> tableData)
        {            
            _table.Data = tableData;
        }

        public T GetData() {
            return _table;
        }

        public List<P> GetDefinitions() {
            return _table.Data;
        }

        /// <summary>
        /// Returns every item whose Id equals subId; an unloaded table gives an empty list, never
        /// null.
        /// </summary>
        public List<P> GetDefinitions(string subId) {
            List<P> tempList = new List<P>();
            if (_table != null && _table.Data != null) {
                foreach (P i in _table.Data) {
                    if (i.Id == subId) {
                        tempList.Add(i);
                    }
                }
            }

            return tempList;
        }

        /// <summary>
        /// When not loaded, both the not-loaded error and the miss message are logged and null is
        /// returned.
        /// </summary>
        public P GetDefinition(string definitionId, bool onlyWarnOnMiss = false) {
            if ((_table == null) || (_table.Data == null))
            {
                Log.Error("definition data [" + ModelName + "] not yet loaded!");
            }
            if (_table != null && _table.Data != null) {
                foreach (P i in _table.Data) {
                    if (i.Id == definitionId) {
                        return i;
                    }
                }
            }

            if (onlyWarnOnMiss) {
                Log.Warning("definition [" + ModelName + "] missing id: " + definitionId);
            } else {
                Log.Error("definition [" + ModelName + "] missing id: " + definitionId);
            }

            return null;
        }

        /// <summary>
        /// Matches on the numeric DefId; withLog false hides only the miss message, not the
        /// not-loaded error.
        /// </summary>
        public P GetDefinition(int definitionId, bool onlyWarnOnMiss = false, bool withLog = true) {
            if ((_table == null) || (_table.Data == null))
            {
                Log.Error("definition data [" + ModelName + "] not yet loaded!");
            }
            if (_table != null && _table.Data != null) {
                foreach (P i in _table.Data) {
                    if (i.DefId == definitionId) {
                        return i;
                    }
                }
            }

            if (withLog) {
                if (onlyWarnOnMiss) {
                    Log.Warning("definition [" + ModelName + "] missing id: " + definitionId);
                } else {
                    Log.Error("definition [" + ModelName + "] missing id: " + definitionId);
                }
            }

            return null;
        }

        public virtual void Parse() {
            if ((_table == null) || (_table.Data == null))
            {
                Log.Error("definition data [" + ModelName + "] not yet loaded!");
                return;
            }

            foreach (IDefItem i in _table.Data) {
                i.Parse();
            }
        }

        /// <summary>
        /// Returns null unless overridden.
        /// </summary>
        public virtual List<string> GetAssetsToPreload() {
            return null;
        }
    }
}

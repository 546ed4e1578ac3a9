using System;
using System.Collections.Generic;
using System.IO;
using SQLite4Unity3d;
using UnityEngine;

namespace DalleMex.SQLite
{
    /// <summary>
    /// Opens a database in the persistent folder, where SQLiteDBUpdater puts it, and reads rows
    /// from it into objects.
    /// </summary>
    public class SQLiteDataService : IDisposable
    {
        private readonly SQLiteConnection _connection;

        public SQLiteDataService(string databaseName)
        {
            string databasePath = Path.Combine(Application.persistentDataPath, databaseName);
            _connection = new SQLiteConnection(databasePath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create);
        }

        /// <summary>
        /// One T per result row, its fields filled from the columns of the same name.
        /// </summary>
        public List<T> Query<T>(string query) where T : new()
        {
            return _connection.Query<T>(query);
        }

        public void Dispose()
        {
            _connection.Dispose();
        }
    }
}

using System.IO;
using UnityEngine;

namespace DalleMex.SQLite
{
    /// <summary>
    /// Puts the shipped database into the persistent folder, where it can be opened and written:
    /// once, or again on every start when forced.
    /// </summary>
    public class SQLiteDBUpdater
    {
        /// <summary>
        /// The database shipped in StreamingAssets under the same name.
        /// </summary>
        public SQLiteDBUpdater(string targetDatabaseFileName)
        {
            string source = Path.Combine(Application.streamingAssetsPath, targetDatabaseFileName);
            if (File.Exists(source))
            {
                Update(targetDatabaseFileName, File.ReadAllBytes(source), false);
            }
        }

        public SQLiteDBUpdater(string targetDatabaseFileName, TextAsset sourceDatabase, bool forceUpdate)
        {
            Update(targetDatabaseFileName, sourceDatabase.bytes, forceUpdate);
        }

        private static void Update(string targetDatabaseFileName, byte[] sourceDatabase, bool forceUpdate)
        {
            string target = Path.Combine(Application.persistentDataPath, targetDatabaseFileName);
            if (forceUpdate || !File.Exists(target))
            {
                File.WriteAllBytes(target, sourceDatabase);
            }
        }
    }
}

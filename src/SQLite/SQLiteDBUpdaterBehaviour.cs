using UnityEngine;

namespace DalleMex.SQLite
{
    public class SQLiteDBUpdaterBehaviour : MonoBehaviour
    {
        public TextAsset SourceDatabase;
        public string TargetDatabaseFileName;
        public bool ForceUpdate;

        // Start is called before the first frame update
        void Start()
        {
            // Constructed only for its side effects; the instance is not kept.
            new SQLiteDBUpdater(TargetDatabaseFileName, SourceDatabase, ForceUpdate);
        }
    }

}

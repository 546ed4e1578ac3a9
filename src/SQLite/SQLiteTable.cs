namespace DalleMex.SQLite
{
    /// <summary>
    /// Base of the classes whose rows are read from SQLite tables.
    /// </summary>
    public class SQLiteTable
    {
    }
}

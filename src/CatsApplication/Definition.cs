/*
 * Empty base for definition rows; all members come from SQLiteTable.
 */
namespace DalleMex.CatsApplication
{
    using SQLite;

    public class Definition : SQLiteTable
    {
    }
}

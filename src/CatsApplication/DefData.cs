using System.Collections.Generic;

namespace DalleMex.CatsApplication
{
    /// <summary>
    /// One definition table. Each table keeps its rows in a field named after its sheet, which the
    /// JSON fills, and exposes that same list as Data. Tables are mostly structs, hence an
    /// interface.
    /// </summary>
    public interface DefData<TItem>
    {
        List<TItem> Data { get; set; }
    }
}

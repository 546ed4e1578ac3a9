namespace DalleMex.CatsApplication
{
    /// <summary>
    /// One definition row: found by its string Id or its numeric DefId, and parsed once all
    /// tables are loaded.
    /// </summary>
    public interface IDefItem
    {
        string Id { get; }

        int DefId { get; }

        void Parse();
    }
}

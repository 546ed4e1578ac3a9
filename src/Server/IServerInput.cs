namespace DalleMex.Server
{
    /// <summary>
    /// Marker for an input that the server reads from its command line.
    /// </summary>
    public interface IServerInput
    {
    }
}

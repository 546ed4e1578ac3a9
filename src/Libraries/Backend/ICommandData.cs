namespace DalleMex.Libraries.Backend
{
    /// <summary>
    /// The data of a command that the server pushes to the client.
    /// </summary>
    public interface ICommandData
    {
    }
}

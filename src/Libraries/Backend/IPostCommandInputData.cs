namespace DalleMex.Libraries.Backend
{
    /// <summary>
    /// The body of a command posted straight to the API, outside the command batches.
    /// </summary>
    public interface IPostCommandInputData
    {
        string GetCommandName();
    }
}

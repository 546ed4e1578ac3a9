namespace DalleMex.Common
{
    /// <summary>
    /// The parameters of one command; its type picks the command that runs.
    /// </summary>
    public interface ICommandInputData
    {
        string GetCommandName();
    }
}

namespace DalleMex.Libraries.Backend
{
    /// <summary>
    /// Runs a command pushed by the server on a context.
    /// </summary>
    public interface IBackendCommand<T>
    {
        void Execute(T context, ICommandData inputData);
    }
}

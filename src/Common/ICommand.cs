namespace DalleMex.Common
{
    /// <summary>
    /// A command run on a context; null output means it failed.
    /// </summary>
    public interface ICommand<T>
    {
        ICommandOutputData Execute(T context, ICommandInputData inputData);
    }
}

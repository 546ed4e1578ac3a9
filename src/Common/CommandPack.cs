namespace DalleMex.Common
{
    /// <summary>
    /// A command waiting in the processor's buffer.
    /// </summary>
    public struct CommandPack
    {
        public ICommandInputData InputData;
        public bool SendAsap;
    }
}

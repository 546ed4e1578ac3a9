/*
 * Declares debug, warning and error logging, each also with a channel argument, plus adding and
 * removing writers. Logger, the shown implementation, puts the channel in front of the message as
 * "[channel] ".
 */
using DalleMex.Libraries.Logging.Writers;

namespace DalleMex.Libraries.Logging
{
    public interface ILogger
    {
        UnityWriter DefaultUnityWriter { get; }

        void AddWriter(IWriter writer);

        void RemoveWriter<T>(T writer) where T : IWriter;

        void Debug<T>(T message);

        void Debug<T, J>(T message, J channel);

        void Warning<T>(T message);

        void Warning<T, J>(T message, J channel);

        void Error<T>(T message);

        void Error<T, J>(T message, J channel);

        void Dispose();
    }
}

using DalleMex.Libraries.Logging;
/// <summary>
/// <b> A singleton class that allows creating singleton and non singleton loggers.</b>
/// 
/// <para>It supports debug, warning and error logging with different channels. Every log has associated UUID that is generated in the logger (it's non webGL issue).</para>
/// <para>You can manage log levels of output (by default - debug). Available levels are debug, log (warning message is printed as it is of log level), error and none (no messaging). <br/> </para>
/// </summary>
public sealed class Log
{
    /// <summary>
    /// Every static method forwards to this single instance, created by the static constructor
    /// before first use.
    /// </summary>
    static private Logger logger;
    public Log()
    {
    }

    static Log()
    {
        logger = new Logger();
    }
    
    /// <summary>
    /// The logger instance. If the instance doesn't exist, it creates it.
    /// </summary>
    /// <value>
    /// The instance of the logger
    /// </value>
    static public ILogger Logger
    {
        get
        {
            return logger;
        }
    }
    
    /// <summary>
    /// Logs a debug message to the log.
    /// </summary>
    /// <typeparam name='T'>The message type of the message.</typeparam>
    /// <param name="message">The message to log.</param>
    static public void Debug<T>(T message)
    {
        // Messages pass through unconverted; the logger decides how T is formatted.
        logger.Debug(message);
    }
    
    /// <summary>
    /// Logs a debug message with channel to the log.
    /// </summary>
    /// <typeparam name='T'>The message type of the message.</typeparam>
    /// <typeparam name='J'>The message type of the channel.</typeparam>
    /// <param name="message">The message to log.</param>
    /// <param name="channel">The channel of the log (e.g. "Network", "Authentication"...).</param>
    static public void Debug<T, J>(T message, J channel)
    {
        // The channel is forwarded as given, for example a string such as "Network".
        logger.Debug(message, channel);
    }
    
    /// <summary>
    /// Logs a warning message to the log.
    /// </summary>
    /// <typeparam name='T'>The message type of the message.</typeparam>
    /// <param name="message">The message to log.</param>
    static public void Warning<T>(T message)
    {
        logger.Warning(message);
    }
    
    /// <summary>
    /// Logs a warning message with channel to the log.
    /// 
    /// </summary>
    /// <typeparam name='T'>The message type of the message.</typeparam>
    /// <typeparam name='J'>The message type of the channel.</typeparam>
    /// <param name="message">The message to log.</param>
    /// <param name="channel">The channel of the log (e.g. "Network", "Authentication"...).</param>
    static public void Warning<T, J>(T message, J channel)
    {
        logger.Warning(message, channel);
    }
    
    /// <summary>
    /// Logs an error message to the log.
    /// 
    /// </summary>
    /// <typeparam name='T'>The message type of the message.</typeparam>
    /// <param name="message">The message to log.</param>
    static public void Error<T>(T message)
    {
        logger.Error(message);
    }
    
    /// <summary>
    /// Disposes the logger 
    /// Used for UnitTests
    /// </summary>
    static public void Dispose()
    {
        // The field is not cleared after disposing. Later calls still reach the disposed instance,
        // and calling Dispose again disposes it again.
        if (logger == null) return;
        
        logger.Dispose();
    }
    /// <summary>
    /// Logs an error message with channel to the log.
    /// </summary>
    /// <typeparam name='T'>The message type of the message.</typeparam>
    /// <typeparam name='J'>The message type of the channel.</typeparam>
    /// <param name="message">The message to log.</param>
    /// <param name="channel">The channel of the log (e.g. "Network", "Authentication"...).</param>
    static public void Error<T, J>(T message, J channel)
    {
        // Same forwarding as the other overloads; only the logger's error path is used.
        logger.Error(message, channel);

    }
}

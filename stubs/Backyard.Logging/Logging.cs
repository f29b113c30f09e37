// Stand-in for Backyard.Logging (not served by any registry): the logger abstraction 039's adapters
// (BackyardLogWrapper, MicrosoftLoggerAdapter) translate to and from Microsoft.Extensions.Logging.
namespace Backyard.Logging;

public enum LogLevel
{
    Trace,
    Debug,
    Info,
    Warn,
    Error,
    Fatal
}

public interface ILogger
{
    bool IsEnabled(LogLevel level);

    /// <summary>The message is built by <paramref name="messageFunc"/> only when the level is enabled.</summary>
    void Log(LogLevel level, Func<string> messageFunc, Exception exception = null, params object[] formatParameters);
}

public interface ILoggerFactory
{
    ILogger CreateLogger(string name);
}

public static class LoggerExtensions
{
    public static bool IsTraceEnabled(this ILogger logger) => logger.IsEnabled(LogLevel.Trace);
    public static bool IsDebugEnabled(this ILogger logger) => logger.IsEnabled(LogLevel.Debug);
    public static bool IsInfoEnabled(this ILogger logger) => logger.IsEnabled(LogLevel.Info);
    public static bool IsWarnEnabled(this ILogger logger) => logger.IsEnabled(LogLevel.Warn);
    public static bool IsErrorEnabled(this ILogger logger) => logger.IsEnabled(LogLevel.Error);
    public static bool IsFatalEnabled(this ILogger logger) => logger.IsEnabled(LogLevel.Fatal);

    public static void ErrorException(this ILogger logger, string message, Exception exception)
    {
        logger.Log(LogLevel.Error, () => message, exception);
    }

    public static ILogger CreateLogger<T>(this ILoggerFactory factory) => factory.CreateLogger(typeof(T).FullName);
}

/*
 * Bridges Microsoft.Extensions.Logging onto a fixed Backyard logger. A generic variant asks a
 * Backyard factory for a logger keyed by T, so it can be injected as ILogger<T>. IsEnabled maps
 * each Microsoft level to the matching Backyard check, ConvertLogLevel maps it to a Backyard
 * level, and Log leaves message formatting to the Backyard logger.
 */
using System;

using Backyard.Logging;

using Microsoft.Extensions.Logging;

using ILogger = Backyard.Logging.ILogger;
using ILoggerFactory = Backyard.Logging.ILoggerFactory;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;

namespace TelnoVik.Talk.Common.WebRtc.Logs;

/// <summary>
/// The base logger is created once, at construction, through CreateLogger&lt;T&gt;.
/// </summary>
public class MicrosoftLoggerAdapter<T>(ILoggerFactory loggerFactory) : MicrosoftLoggerAdapter(loggerFactory.CreateLogger<T>()), Microsoft.Extensions.Logging.ILogger<T>
    where T : class;

public class MicrosoftLoggerAdapter(ILogger logger) : Microsoft.Extensions.Logging.ILogger
{
    public IDisposable BeginScope<TState>(TState state)
    {
        // Scopes are not supported; the null result is accepted by a using statement.
        return null;
    }

    public bool IsEnabled(LogLevel logLevel)
    {
        return logLevel switch
               {
                   LogLevel.Debug       => _logger.IsDebugEnabled(),
                   LogLevel.Trace       => _logger.IsTraceEnabled(),
                   LogLevel.Information => _logger.IsInfoEnabled(),
                   LogLevel.Warning     => _logger.IsWarnEnabled(),
                   LogLevel.Error       => _logger.IsErrorEnabled(),
                   LogLevel.Critical    => _logger.IsFatalEnabled(),
                   _                    => false
               };
    }

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
    {
        try
        {
            _logger.Log(ConvertLogLevel(logLevel), () => formatter(state, exception), exception);
        }
        catch (Exception e)
        {
            // Exceptions thrown during the Backyard Log call are reported once through the same
            // logger; an exception from that report reaches the caller.
            _logger.ErrorException("Unable to log message", e);
        }
    }

    private static Backyard.Logging.LogLevel ConvertLogLevel(LogLevel logLevel)
    {
        return logLevel switch
               {
                   LogLevel.Debug       => Backyard.Logging.LogLevel.Debug,
                   LogLevel.Information => Backyard.Logging.LogLevel.Info,
                   LogLevel.Critical    => Backyard.Logging.LogLevel.Fatal,
                   LogLevel.Warning     => Backyard.Logging.LogLevel.Warn,
                   LogLevel.Error       => Backyard.Logging.LogLevel.Error,
                   LogLevel.Trace       => Backyard.Logging.LogLevel.Trace,
                   _                    => Backyard.Logging.LogLevel.Info
               };
    }

    private readonly ILogger _logger = logger;
}

/*
 * Adapts Kontur.Logging's ILog interface onto a Microsoft.Extensions.Logging ILogger, so code
 * written against ILog writes into the host's logging pipeline. Each ILog level has a group of
 * overloads, and every call is forwarded at once to the matching ILogger extension method; Fatal
 * goes to Critical. No state is kept apart from the injected logger and five settable flags.
 * Filtering by level is left to the wrapped logger.
 */
using System;

using Kontur.Logging;

using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.GarroRia;

/// <summary>
/// The primary-constructor parameter is captured by every method, so all output goes through this
/// single ILogger category.
/// </summary>
internal class KonturLogAdapter(ILogger<KonturLogAdapter> logger) : ILog
{
    /// <summary>
    /// Checks the level before calling ToString, so an object whose ToString is expensive costs
    /// nothing when Information is filtered out. A null message throws from ToString only when the
    /// level is enabled. The same pattern is repeated for the object overloads of Warn, Debug,
    /// Error and Fatal.
    /// </summary>
    public void Info(object message)
    {
        if (!logger.IsEnabled(LogLevel.Information))
        {
            return;
        }

        logger.LogInformation(message.ToString());
    }

    /// <summary>
    /// The string is passed as the message template, so braces in it are read as placeholders
    /// rather than printed as plain text.
    /// </summary>
    public void Info(string message)
    {
        logger.LogInformation(message);
    }

    /// <summary>
    /// The exception's Message becomes the log text, and the exception itself is attached so that
    /// providers can record its type and stack trace.
    /// </summary>
    public void Info(Exception exc)
    {
        logger.LogInformation(exc, exc.Message);
    }

    public void Info(string message, Exception exc)
    {
        logger.LogInformation(exc, message);
    }

    /// <summary>
    /// Format strings become message templates whose placeholders are filled by position, so
    /// ILog-style indexes still work. For example, Info("user {0} took {1}", "a", 5) gives "user a
    /// took 5".
    /// </summary>
    public void Info(string format, object arg0)
    {
        logger.LogInformation(format, arg0);
    }

    public void Info(string format, object arg0, object arg1)
    {
        logger.LogInformation(format, arg0, arg1);
    }

    public void Info(string format, object arg0, object arg1, object arg2)
    {
        logger.LogInformation(format, arg0, arg1, arg2);
    }

    /// <summary>
    /// The args array is passed on as the template arguments; an empty array leaves the
    /// placeholders unfilled.
    /// </summary>
    public void Info(string format, params object[] args)
    {
        logger.LogInformation(format, args);
    }

    public void Info(IFormatProvider provider, string format, params object[] args) => logger.LogInformation(format, args);

    public void Warn(object message)
    {
        if (!logger.IsEnabled(LogLevel.Warning))
        {
            return;
        }

        logger.LogWarning(message.ToString());
    }

    public void Warn(string message)
    {
        logger.LogWarning(message);
    }

    public void Warn(Exception exc)
    {
        logger.LogWarning(exc, exc.Message);
    }

    public void Warn(string message, Exception exc)
    {
        logger.LogWarning(exc, message);
    }

    public void Warn(string format, object arg0)
    {
        logger.LogWarning(format, arg0);
    }

    public void Warn(string format, object arg0, object arg1)
    {
        logger.LogWarning(format, arg0, arg1);
    }

    public void Warn(string format, object arg0, object arg1, object arg2)
    {
        logger.LogWarning(format, arg0, arg1, arg2);
    }

    public void Warn(string format, params object[] args)
    {
        logger.LogWarning(format, args);
    }

    public void Warn(IFormatProvider provider, string format, params object[] args) => logger.LogWarning(format, args);

    public void Debug(object message)
    {
        if (!logger.IsEnabled(LogLevel.Debug))
        {
            return;
        }

        logger.LogDebug(message.ToString());
    }

    public void Debug(string message)
    {
        logger.LogDebug(message);
    }

    public void Debug(Exception exc)
    {
        logger.LogDebug(exc, exc.Message);
    }

    public void Debug(string message, Exception exc)
    {
        logger.LogDebug(exc, message);
    }

    public void Debug(string format, object arg0)
    {
        logger.LogDebug(format, arg0);
    }

    public void Debug(string format, object arg0, object arg1)
    {
        logger.LogDebug(format, arg0, arg1);
    }

    public void Debug(string format, object arg0, object arg1, object arg2)
    {
        logger.LogDebug(format, arg0, arg1, arg2);
    }

    public void Debug(string format, params object[] args)
    {
        logger.LogDebug(format, args);
    }

    public void Debug(IFormatProvider provider, string format, params object[] args) => logger.LogDebug(format, args);

    public void Error(object message)
    {
        if (!logger.IsEnabled(LogLevel.Error))
        {
            return;
        }

        logger.LogError(message.ToString());
    }

    public void Error(string message)
    {
        logger.LogError(message);
    }

    public void Error(Exception exc)
    {
        logger.LogError(exc, exc.Message);
    }

    public void Error(string message, Exception exc)
    {
        logger.LogError(exc, message);
    }

    public void Error(string format, object arg0)
    {
        logger.LogError(format, arg0);
    }

    public void Error(string format, object arg0, object arg1)
    {
        logger.LogError(format, arg0, arg1);
    }

    public void Error(string format, object arg0, object arg1, object arg2)
    {
        logger.LogError(format, arg0, arg1, arg2);
    }

    public void Error(string format, params object[] args)
    {
        logger.LogError(format, args);
    }

    public void Error(IFormatProvider provider, string format, params object[] args) => logger.LogError(format, args);

    /// <summary>
    /// Fatal is mapped onto LogLevel.Critical, which is the highest level in
    /// Microsoft.Extensions.Logging.
    /// </summary>
    public void Fatal(object message)
    {
        if (!logger.IsEnabled(LogLevel.Critical))
        {
            return;
        }

        logger.LogCritical(message.ToString());
    }

    public void Fatal(string message)
    {
        logger.LogCritical(message);
    }

    public void Fatal(Exception exc)
    {
        logger.LogCritical(exc, exc.Message);
    }

    public void Fatal(string message, Exception exc)
    {
        logger.LogCritical(exc, message);
    }

    public void Fatal(string format, object arg0)
    {
        logger.LogCritical(format, arg0);
    }

    public void Fatal(string format, object arg0, object arg1)
    {
        logger.LogCritical(format, arg0, arg1);
    }

    public void Fatal(string format, object arg0, object arg1, object arg2)
    {
        logger.LogCritical(format, arg0, arg1, arg2);
    }

    public void Fatal(string format, params object[] args)
    {
        logger.LogCritical(format, args);
    }

    public void Fatal(IFormatProvider provider, string format, params object[] args) => logger.LogCritical(format, args);

    /// <summary>
    /// These flags are plain auto-properties: Warn, Error and Fatal start as true, and Info and
    /// Debug start as false. None of the logging methods in this class reads them, and setting them
    /// does not change the level filtering of the wrapped logger.
    /// </summary>
    public bool IsWarnEnabled { get; set; } = true;

    public bool IsErrorEnabled { get; set; } = true;

    public bool IsFatalEnabled { get; set; } = true;

    public bool IsInfoEnabled { get; set; }

    public bool IsDebugEnabled { get; set; }
}

/*
 * Adapts Microsoft.Extensions.Logging calls onto a Backyard logger that is fetched through a
 * delegate on every Log call, so the target can be swapped or be absent after wrapping.
 * ToBackyardLevel translates levels, the message goes over as a lazy formatter, and scopes and
 * enablement checks are stubbed out.
 */
using System;

using Microsoft.Extensions.Logging;

using ILogger = Backyard.Logging.ILogger;

namespace TelnoVik.Talk.Common.WebRtc.Extensions;

public class BackyardLogWrapper : Microsoft.Extensions.Logging.ILogger
{
    /// <summary>
    /// Keeps the delegate itself; when it returns null, messages are dropped silently.
    /// </summary>
    public static Microsoft.Extensions.Logging.ILogger Wrap(Func<ILogger> backyardLogger)
    {
        return new BackyardLogWrapper(backyardLogger);
    }

    public static Microsoft.Extensions.Logging.ILogger Wrap(ILogger backyardLogger)
    {
        // A null logger yields null rather than a wrapper, so callers must check the result.
        return backyardLogger == null ? null : new BackyardLogWrapper(() => backyardLogger);
    }

    public IDisposable BeginScope<TState>(TState state)
    {
        return _emptyScope;
    }

    /// <summary>
    /// Reports every level as enabled, leaving any filtering to the Backyard logger.
    /// </summary>
    public bool IsEnabled(Microsoft.Extensions.Logging.LogLevel logLevel)
    {
        return true;
    }

    public void Log<TState>(Microsoft.Extensions.Logging.LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
    {
        // The formatter runs only if the Backyard logger invokes the lambda.
        _logger.Invoke()?.Log(ToBackyardLevel(logLevel), () => formatter(state, exception), exception, state);
    }

    #region private

    private static readonly EmptyScope _emptyScope = new();

    private BackyardLogWrapper(Func<ILogger> logger)
    {
        _logger = logger;
    }

    private Backyard.Logging.LogLevel ToBackyardLevel(Microsoft.Extensions.Logging.LogLevel level)
    {
        // Critical collapses to Error here; None and unknown values fall back to Info.
        return level switch
               {
                   Microsoft.Extensions.Logging.LogLevel.Trace       => Backyard.Logging.LogLevel.Trace,
                   Microsoft.Extensions.Logging.LogLevel.Error       => Backyard.Logging.LogLevel.Error,
                   Microsoft.Extensions.Logging.LogLevel.Critical    => Backyard.Logging.LogLevel.Error,
                   Microsoft.Extensions.Logging.LogLevel.Warning     => Backyard.Logging.LogLevel.Warn,
                   Microsoft.Extensions.Logging.LogLevel.Debug       => Backyard.Logging.LogLevel.Debug,
                   Microsoft.Extensions.Logging.LogLevel.Information => Backyard.Logging.LogLevel.Info,
                   _                                                 => Backyard.Logging.LogLevel.Info
               };
    }

    private readonly Func<ILogger> _logger;

    private class EmptyScope : IDisposable
    {
        public void Dispose()
        {
        }
    }

    #endregion
}

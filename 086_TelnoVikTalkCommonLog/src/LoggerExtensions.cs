/*
 * Wraps any logger in a ContextLogger carrying the given context dictionary.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Common.Log;

public static class LoggerExtensions
{
    public static ILogger WithContext(this ILogger logger, Dictionary<string, object?> context)
    {
        if (logger is ContextLogger contextLogger)
        {
            // Reuses the inner logger and passes along the existing context, so ContextLoggers are
            // not nested inside each other.
            return new ContextLogger(context, contextLogger.BaseLogger, contextLogger.Context);
        }
        return new ContextLogger(context, logger, null);
    }
}

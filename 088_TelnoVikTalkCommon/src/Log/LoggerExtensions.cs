/*
 * Wraps a logger in a ContextLogger. An existing ContextLogger is rebuilt around its BaseLogger,
 * with its Context passed along, instead of being wrapped again.
 */
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Common.Log;

public static class LoggerExtensions
{
    public static ILogger WithContext(this ILogger logger, Dictionary<string, object> context)
    {
        return logger is ContextLogger contextLogger
                   ? new ContextLogger(context, contextLogger.BaseLogger, contextLogger.Context)
                   : new ContextLogger(context, logger);
    }
}

using System.Runtime.CompilerServices;

using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Common.Logs;

/// <summary>
/// Gives every logger instance (each peer gets its own context logger) a short id that stays the same
/// for that instance, so the log lines of one connection can be told apart from the others.
/// </summary>
public static class LoggerConnectionExtensions
{
    private static readonly ConditionalWeakTable<ILogger, string> ConnectionIds = new();

    public static string GetConnectionId(this ILogger logger) =>
        ConnectionIds.GetValue(logger, _ => Guid.NewGuid().ToString("N")[..8]);
}

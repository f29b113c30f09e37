using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Common.Logs.Log;

/// <summary>
/// The name the SIP parts use for TelnoVik.Talk.Common.Log.LoggerExtensions.WithContext.
/// </summary>
public static class LoggerContextExtensions
{
    public static ILogger WithContext(this ILogger logger, Dictionary<string, object> context) =>
        TelnoVik.Talk.Common.Log.LoggerExtensions.WithContext(logger, context);
}

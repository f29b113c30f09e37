using System;

using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Common.WebRtc.Logs;

/// <summary>
/// Forwards library log entries to the wrapped logger, dropping some warnings.
/// </summary>
public class SIPSorceryLogger : ILogger
{
    public SIPSorceryLogger(ILogger logger)
    {
        _logger = logger;
    }

    // Write logging info based on intercepted log entries.
    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
    {
        if (logLevel == LogLevel.Warning)
        {
            // The state's ToString supplies the text matched below.
            var message = state!.ToString() ?? "";
            //skip "RTCPCompoundPacket did not recognise packet type ID " in SIPSorcery.Net.RTCPCompoundPacket.ParseAndValidate
            if (message.StartsWith("RTCPCompoundPacket did not recognise packet type ID "))
                return;

            // Warnings over 100 characters are dropped too. Other levels always pass.
            if (message.Length > 100)
                return;
        }

        _logger.Log(logLevel, eventId, state, exception, formatter);
    }

    // Determine whether to maintain the intercepted log messages
    public bool IsEnabled(LogLevel logLevel)
    {
        return _logger.IsEnabled(logLevel);
    }

    // Specifies the scope of log messages
    public IDisposable? BeginScope<TState>(TState state)
        where TState : notnull
    {
        return _logger.BeginScope(state);
    }

    private readonly ILogger _logger;
}

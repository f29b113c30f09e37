using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Common.WebRtc.Logs;

/// <summary>
/// Factory handed to the SIP library: its loggers go through SIPSorceryLogger, which drops the
/// library's noisy warnings.
/// </summary>
public class SIPSorceryLoggerFactory : ILoggerFactory
{
    public SIPSorceryLoggerFactory(ILoggerFactory loggerFactory)
    {
        _loggerFactory = loggerFactory;
    }

    public ILogger CreateLogger(string categoryName) => new SIPSorceryLogger(_loggerFactory.CreateLogger(categoryName));

    public void AddProvider(ILoggerProvider provider) => _loggerFactory.AddProvider(provider);

    public void Dispose()
    {
    }

    private readonly ILoggerFactory _loggerFactory;
}

/*
 * Implements ILog on top of a Microsoft ILogger, so code that logs through ILog writes into the
 * host's logging. Each event is rendered to text with its parsed message template. The text is
 * prefixed with the context string and written at the matching Microsoft log level.
 */
using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;
using Vostok.Logging.Abstractions;
using Vostok.Logging.Formatting;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace TelnoVik.Talk.GarroRia;

public class VostokLoggerAdapter : ILog
{
    private readonly ILogger _logger;
    private string _context;
    /// <summary>
    /// Parsed templates are cached by their template text; each adapter, including one made by
    /// ForContext, starts with its own empty cache.
    /// </summary>
    private ConcurrentDictionary<string, OutputTemplate> _templates = new ConcurrentDictionary<string, OutputTemplate>();

    public static VostokLoggerAdapter Wrap(ILogger logger)
    {
        return new VostokLoggerAdapter(logger);
    }

#pragma warning disable CS8618
    private VostokLoggerAdapter(ILogger logger)
    {
        _logger = logger;
        _context = "vostok";
    }
#pragma warning restore CS8618

    public VostokLoggerAdapter(ILogger<VostokLoggerAdapter> logger)
        : this((ILogger)logger)
    {
    }

    public void Log(LogEvent? @event)
    {
        if (@event == null)
            return;
        _logger.Log(MapLogLevel(@event.Level), @event.Exception, _context + LogEventFormatter.Format(@event, GetTemplate(@event.MessageTemplate), null));
    }

    public bool IsEnabledFor(Vostok.Logging.Abstractions.LogLevel level)
    {
        // Returns true for every level, so all filtering is left to the Microsoft logger.
        return true;
    }

    public ILog ForContext(string context)
    {
        // Context names chain with colons; e.g. ForContext("A") and then ForContext("B") gives
        // vostok:A:B.
        return string.IsNullOrEmpty(_context)
                   ? new VostokLoggerAdapter(_logger)
                   : new VostokLoggerAdapter(_logger) { _context = _context + ":" + context };
    }

    private OutputTemplate GetTemplate(string template)
    {
        return _templates.GetOrAdd(template ?? string.Empty, key => OutputTemplate.Parse(key));
    }

    private Microsoft.Extensions.Logging.LogLevel MapLogLevel(Vostok.Logging.Abstractions.LogLevel logLevel)
    {
        switch (logLevel)
        {
            case Vostok.Logging.Abstractions.LogLevel.Debug:
                return Microsoft.Extensions.Logging.LogLevel.Debug;
            case Vostok.Logging.Abstractions.LogLevel.Info:
                return Microsoft.Extensions.Logging.LogLevel.Information;
            case Vostok.Logging.Abstractions.LogLevel.Fatal:
                return Microsoft.Extensions.Logging.LogLevel.Critical;
            case Vostok.Logging.Abstractions.LogLevel.Warn:
                return Microsoft.Extensions.Logging.LogLevel.Warning;
            case Vostok.Logging.Abstractions.LogLevel.Error:
                return Microsoft.Extensions.Logging.LogLevel.Error;
            // Any level without its own case is logged as Information.
            default:
                return Microsoft.Extensions.Logging.LogLevel.Information;
        }
    }
}

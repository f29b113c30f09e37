// Stand-in for Vostok.Logging.Abstractions (not served by any registry): the log interface, its events and levels,
// the extension methods the parts call (Debug/Info/Warn/Error/Fatal, ForContext<T>), SilentLog and LogProvider.
using System;
using System.Collections.Generic;

namespace Vostok.Logging.Abstractions
{
    public enum LogLevel
    {
        Debug = 1,
        Info = 2,
        Warn = 3,
        Error = 4,
        Fatal = 5
    }

    public interface ILog
    {
        void Log(LogEvent @event);

        bool IsEnabledFor(LogLevel level);

        ILog ForContext(string context);
    }

    public sealed class LogEvent
    {
        public LogEvent(LogLevel level, DateTimeOffset timestamp, string messageTemplate, IReadOnlyDictionary<string, object> properties = null, Exception exception = null)
        {
            Level = level;
            Timestamp = timestamp;
            MessageTemplate = messageTemplate;
            Properties = properties;
            Exception = exception;
        }

        public LogLevel Level { get; }
        public DateTimeOffset Timestamp { get; }
        public string MessageTemplate { get; }
        public IReadOnlyDictionary<string, object> Properties { get; }
        public Exception Exception { get; }

        public LogEvent WithProperty(string key, object value)
        {
            var properties = Properties == null ? new Dictionary<string, object>() : new Dictionary<string, object>(Properties as IDictionary<string, object> ?? ToDictionary(Properties));
            properties[key] = value;
            return new LogEvent(Level, Timestamp, MessageTemplate, properties, Exception);
        }

        private static Dictionary<string, object> ToDictionary(IReadOnlyDictionary<string, object> source)
        {
            var result = new Dictionary<string, object>();
            foreach (var pair in source)
                result[pair.Key] = pair.Value;
            return result;
        }
    }

    /// <summary>A log that drops every event.</summary>
    public class SilentLog : ILog
    {
        public void Log(LogEvent @event)
        {
        }

        public bool IsEnabledFor(LogLevel level) => false;

        public ILog ForContext(string context) => this;
    }

    /// <summary>The process-wide log used where a caller gives none (silent until configured).</summary>
    public static class LogProvider
    {
        private static volatile ILog instance;

        public static ILog Get() => instance ?? new SilentLog();

        public static void Configure(ILog log, bool canOverwrite = true)
        {
            if (!canOverwrite && instance != null)
                throw new InvalidOperationException("LogProvider is already configured.");
            instance = log ?? throw new ArgumentNullException(nameof(log));
        }
    }
}

/*
 * Collects one log event and writes it in a single call: a level, an optional exception, a message
 * template with positional arguments, and extra properties. Messages added later are joined to the
 * template with their arguments kept in order. Properties are attached through a LogContextScope
 * only while the event is written.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Common.Log
{
    public class LogRecordBuilder
    {
        private readonly LogLevel _logLevel;
        private readonly Exception _exception;
        private readonly StringBuilder _messageTemplateBuilder;
        private readonly List<object> _messageParameters;
        /// <summary>
        /// Keyed by name, so adding a property twice keeps the last non-null value.
        /// </summary>
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public static LogRecordBuilder Create(LogLevel logLevel, string messageTemplate, params object[] messageParameters)
        {
            return new LogRecordBuilder(logLevel, messageTemplate, messageParameters);
        }

        public static LogRecordBuilder Create(LogLevel logLevel, Exception ex, string messageTemplate, params object[] messageParameters)
        {
            return new LogRecordBuilder(logLevel, ex, messageTemplate, messageParameters);
        }

        private LogRecordBuilder(LogLevel logLevel, string messageTemplate, object[] messageParameters)
        {
            _logLevel = logLevel;
            _exception = null;
            _messageTemplateBuilder = new StringBuilder(messageTemplate);
            _messageParameters = new List<object>(messageParameters);
        }

        private LogRecordBuilder(LogLevel logLevel, Exception exception, string messageTemplate, object[] messageParameters)
        {
            _logLevel = logLevel;
            _exception = exception;
            _messageTemplateBuilder = new StringBuilder(messageTemplate);
            // A null argument array is treated as empty.
            _messageParameters = new List<object>(messageParameters ?? Array.Empty<object>());
        }

        public LogRecordBuilder AddProperty(string propertyName, object propertyValue)
        {
            if (propertyValue != null)
                _properties[propertyName] = propertyValue;

            return this;
        }

        public LogRecordBuilder AddMessage(string messageTemplate, params object[] messageParameters)
        {
            // For example, "A {x}" with [1] plus "B {y}" with [2] gives "A {x}; B {y}" with [1,
            // 2], which keeps placeholders and arguments aligned.
            if (_messageTemplateBuilder.Length > 0)
                _messageTemplateBuilder.Append("; ");
            _messageTemplateBuilder.Append(messageTemplate);
            _messageParameters.AddRange(messageParameters);

            return this;
        }

        public void LogTo(ILogger logger)
        {
            // Returning early skips building the string and pushing properties when the level is
            // off.
            if (!logger.IsEnabled(_logLevel))
                return;
            // The properties sit on the LogContext only for this Log call, so they reach this
            // event and not later ones.
            using (LogContextScope.Create(_properties))
                logger.Log(_logLevel, _exception, _messageTemplateBuilder.ToString(), _messageParameters.ToArray());
        }
    }
}

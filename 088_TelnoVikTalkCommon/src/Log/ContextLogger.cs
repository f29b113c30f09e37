/*
 * Logger wrapper that adds a fixed set of context values to every structured log message. It
 * prepends one placeholder per context key to the message template and prepends the matching
 * values to the arguments, so the base logger receives them as named properties. Context from a
 * parent logger is merged in, and child keys win. Messages without a template are passed through
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Common.Log
{
    internal class ContextLogger : ILogger
    {
        private readonly string _prefix;
        private readonly object[] _contextParams;

        internal IReadOnlyDictionary<string, object?> Context { get; }
        internal ILogger BaseLogger { get; }

        /// <summary>
        /// The prefix and the parameter array are built in the same loop, so placeholder order
        /// always matches value order. For example, context {UserId: 5} gives prefix "{UserId} "
        /// and params [5].
        /// </summary>
        public ContextLogger(Dictionary<string, object?> context, ILogger internalLogger, IReadOnlyDictionary<string, object?>? parentContext = null)
        {
            Context = MergeContext(context, parentContext);

            _contextParams = new object[Context.Count];

            var stringBuilder = new StringBuilder();
            int index = 0;
            foreach (var kvp in Context)
            {
                stringBuilder.Append($"{{{kvp.Key}}} ");
                _contextParams[index] = kvp.Value;
                index++;
            }

            _prefix = stringBuilder.ToString();
            BaseLogger = internalLogger;
        }

        private Dictionary<string, object?> MergeContext(Dictionary<string, object?> context, IReadOnlyDictionary<string, object?>? parentContext = null)
        {
            if (parentContext == null)
                return context;

            // Copies the parent's entries, then overwrites them with the child's. With parent {A:
            // 1, B: 2} and child {B: 3}, the result is {A: 1, B: 3}.
            var mergedContext = new Dictionary<string, object?>(parentContext);
            foreach (var kvp in context)
                mergedContext[kvp.Key] = kvp.Value;

            return mergedContext;
        }

        public IDisposable BeginScope<TState>(TState state)
        {
            return BaseLogger.BeginScope(state);
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            return BaseLogger.IsEnabled(logLevel);
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (!IsEnabled(logLevel))
            {
                return;
            }

            // State from the standard logging extensions is a list of key/value pairs that
            // includes the "{OriginalFormat}" template. The other items are the message arguments
            // in order.
            if (state is IReadOnlyList<KeyValuePair<string, object?>> stateList)
            {
                string originalFormat = string.Empty;
                var messageParams = new List<object>();
                foreach (var kvp in stateList)
                {
                    if (kvp.Key == "{OriginalFormat}" && kvp.Value is string originalFormatItem)
                        originalFormat = originalFormatItem;
                    else
                        messageParams.Add(kvp.Value!);
                }

                if (!string.IsNullOrEmpty(originalFormat))
                {
                    // Logging "Saved {Id}" with 7 under context {UserId: 5} becomes template
                    // "{UserId} : Saved {Id}" with arguments [5, 7]. With an empty context it
                    // becomes ": Saved {Id}".
                    var modifiedMessageFormat = $"{_prefix}: {originalFormat}";
                    var modifiedMessageParams = _contextParams.Concat(messageParams).ToArray();
                    // The caller's eventId is replaced by default(EventId) here and in the
                    // pass-through below.
                    BaseLogger.Log(logLevel, default(EventId), exception, modifiedMessageFormat, modifiedMessageParams);
                    return;
                }
            }

            // Reached when the state has no template. The message is logged without context
            // values.
            BaseLogger.Log(logLevel, default(EventId), state, exception, formatter);
        }
    }
}

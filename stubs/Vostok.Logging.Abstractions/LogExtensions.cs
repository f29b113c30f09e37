// Stand-in for Vostok.Logging.Abstractions (not served by any registry): leveled write helpers over ILog.
// A message template's placeholders ({0}, {name}) are bound in order to the arguments and kept as event properties.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Vostok.Logging.Abstractions
{
    public static class LogExtensions
    {
        private static readonly Regex Placeholder = new Regex(@"(?<!\{)\{(?<name>[@$]?[\w\.]+)(?<rest>[,:][^}]*)?\}", RegexOptions.Compiled);

        public static void Debug(this ILog log, string messageTemplate, params object[] parameters) => Write(log, LogLevel.Debug, null, messageTemplate, parameters);
        public static void Debug(this ILog log, string messageTemplate, Exception exception) => Write(log, LogLevel.Debug, exception, messageTemplate, null);
        public static void Debug(this ILog log, Exception exception, string messageTemplate, params object[] parameters) => Write(log, LogLevel.Debug, exception, messageTemplate, parameters);
        public static void Debug(this ILog log, Exception exception) => Write(log, LogLevel.Debug, exception, null, null);

        public static void Info(this ILog log, string messageTemplate, params object[] parameters) => Write(log, LogLevel.Info, null, messageTemplate, parameters);
        public static void Info(this ILog log, string messageTemplate, Exception exception) => Write(log, LogLevel.Info, exception, messageTemplate, null);
        public static void Info(this ILog log, Exception exception, string messageTemplate, params object[] parameters) => Write(log, LogLevel.Info, exception, messageTemplate, parameters);
        public static void Info(this ILog log, Exception exception) => Write(log, LogLevel.Info, exception, null, null);

        public static void Warn(this ILog log, string messageTemplate, params object[] parameters) => Write(log, LogLevel.Warn, null, messageTemplate, parameters);
        public static void Warn(this ILog log, string messageTemplate, Exception exception) => Write(log, LogLevel.Warn, exception, messageTemplate, null);
        public static void Warn(this ILog log, Exception exception, string messageTemplate, params object[] parameters) => Write(log, LogLevel.Warn, exception, messageTemplate, parameters);
        public static void Warn(this ILog log, Exception exception) => Write(log, LogLevel.Warn, exception, null, null);

        public static void Error(this ILog log, string messageTemplate, params object[] parameters) => Write(log, LogLevel.Error, null, messageTemplate, parameters);
        public static void Error(this ILog log, string messageTemplate, Exception exception) => Write(log, LogLevel.Error, exception, messageTemplate, null);
        public static void Error(this ILog log, Exception exception, string messageTemplate, params object[] parameters) => Write(log, LogLevel.Error, exception, messageTemplate, parameters);
        public static void Error(this ILog log, Exception exception) => Write(log, LogLevel.Error, exception, null, null);

        public static void Fatal(this ILog log, string messageTemplate, params object[] parameters) => Write(log, LogLevel.Fatal, null, messageTemplate, parameters);
        public static void Fatal(this ILog log, string messageTemplate, Exception exception) => Write(log, LogLevel.Fatal, exception, messageTemplate, null);
        public static void Fatal(this ILog log, Exception exception, string messageTemplate, params object[] parameters) => Write(log, LogLevel.Fatal, exception, messageTemplate, parameters);
        public static void Fatal(this ILog log, Exception exception) => Write(log, LogLevel.Fatal, exception, null, null);

        public static ILog ForContext<T>(this ILog log) => log.ForContext(typeof(T).Name);

        public static ILog ForContext(this ILog log, Type type) => log.ForContext(type.Name);

        private static void Write(ILog log, LogLevel level, Exception exception, string messageTemplate, object[] parameters)
        {
            if (log == null || !log.IsEnabledFor(level))
                return;
            log.Log(new LogEvent(level, DateTimeOffset.Now, messageTemplate ?? exception?.Message, BindProperties(messageTemplate, parameters), exception));
        }

        /// <summary>Binds the arguments to the template's placeholders: numbered ones by index, named ones in order of appearance.</summary>
        internal static IReadOnlyDictionary<string, object> BindProperties(string messageTemplate, object[] parameters)
        {
            if (parameters == null || parameters.Length == 0 || string.IsNullOrEmpty(messageTemplate))
                return null;
            var properties = new Dictionary<string, object>();
            var next = 0;
            foreach (Match match in Placeholder.Matches(messageTemplate))
            {
                var name = match.Groups["name"].Value.TrimStart('@', '$');
                if (properties.ContainsKey(name))
                    continue;
                if (int.TryParse(name, out var index))
                {
                    if (index < parameters.Length)
                        properties[name] = parameters[index];
                }
                else if (next < parameters.Length)
                    properties[name] = parameters[next++];
            }
            return properties;
        }
    }
}

using System.Threading;

namespace Kontur.Logging
{
    /// <summary>
    /// The logging context of the current flow of execution (thread or async flow): the prefix that
    /// ContextualPrefixedILogWrapper puts before each message. Setting the prefix installs a new
    /// context object, so a captured one can be put back as it was.
    /// </summary>
    public static class LoggingContext
    {
        private static readonly AsyncLocal<LoggingContextInternal> current = new AsyncLocal<LoggingContextInternal>();

        internal static LoggingContextInternal InternalContext
        {
            get { return current.Value; }
            set { current.Value = value; }
        }

        public static string Prefix
        {
            get { return current.Value == null ? string.Empty : current.Value.Prefix; }
            set { current.Value = new LoggingContextInternal(value); }
        }
    }

    internal sealed class LoggingContextInternal
    {
        public LoggingContextInternal(string prefix)
        {
            Prefix = prefix ?? string.Empty;
        }

        public string Prefix { get; private set; }
    }
}

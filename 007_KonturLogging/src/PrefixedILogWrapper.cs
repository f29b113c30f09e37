/*
 * Decorates another ILog so that each message it passes on starts with a bracketed prefix such as
 * "[Import] ". The prefix comes from a delegate built in one of the two constructors and is
 * evaluated on every call. It is then put in front of the message or the format string, or used as
 * the whole message for the exception-only overloads. Arguments, exceptions and format providers
 * go through unchanged, and the level flags read and write the wrapped log directly.
 */
using System;

namespace Kontur.Logging
{
    /// <summary>
    /// Keeps only the wrapped log and the prefix delegate; both are readonly and set once in a
    /// constructor.
    /// </summary>
    public class PrefixedILogWrapper : IILogWrapper
    {
        private readonly ILog ilog;
        /// <summary>
        /// Returns the already wrapped prefix, e.g. "[abc] ", or an empty string when the raw
        /// prefix is null or empty.
        /// </summary>
        private readonly Func<string> getPrefix;

        /// <summary>
        /// Use this constructor when the prefix can change between calls: the delegate is invoked
        /// on every log call and on every read of Prefix.
        /// </summary>
        public PrefixedILogWrapper(Func<string> getPrefix, ILog ilog)
        {
            // Only the delegate is checked here; the wrapped log is stored as given.
            if(getPrefix == null)
                throw new ArgumentNullException("getPrefix");

            this.ilog = ilog;
            // Inside the lambda, getPrefix names the constructor parameter, not the field, so the
            // call reaches the caller's delegate instead of recursing into itself.
            this.getPrefix = () => WrapPrefix(getPrefix());
        }

        /// <summary>
        /// The fixed-prefix constructor wraps the string once, so a prefix of "abc" becomes "[abc]
        /// " and every call reuses that string.
        /// </summary>
        public PrefixedILogWrapper(string prefix, ILog ilog)
        {
            this.ilog = ilog;
            var wrappedPrefix = WrapPrefix(prefix);
            getPrefix = () => wrappedPrefix;
        }

        public void Info(object message)
        {
            // Concatenating an object uses its ToString; a null message yields just the prefix.
            ilog.Info(getPrefix() + message);
        }

        public void Info(string message)
        {
            ilog.Info(getPrefix() + message);
        }

        public void Info(string format, object arg0)
        {
            // The prefix is joined to the format string rather than passed as an argument, so the
            // wrapped log receives it as part of the format text; arg0 goes through unchanged.
            ilog.Info(getPrefix() + format, arg0);
        }

        public void Info(Exception exc)
        {
            // With no message, the prefix alone becomes the message, e.g. "[abc] " together with
            // the exception, or an empty string when the prefix is empty.
            ilog.Info(getPrefix(), exc);
        }

        public void Info(string message, Exception exc)
        {
            ilog.Info(getPrefix() + message, exc);
        }

        public void Info(string format, object arg0, object arg1)
        {
            ilog.Info(getPrefix() + format, arg0, arg1);
        }

        public void Info(string format, object arg0, object arg1, object arg2)
        {
            ilog.Info(getPrefix() + format, arg0, arg1, arg2);
        }

        public void Info(string format, params object[] args)
        {
            // The args array is forwarded as is, so it binds to the wrapped log's params overload
            // without being wrapped in another array.
            ilog.Info(getPrefix() + format, args);
        }

        public void Info(IFormatProvider provider, string format, params object[] args)
        {
            // The provider is passed first and unchanged; only the format text gets the prefix.
            ilog.Info(provider, getPrefix() + format, args);
        }

        /// <summary>
        /// Warn, Error, Debug and Fatal repeat the Info pattern overload for overload, each
        /// forwarding to the same level on the wrapped log.
        /// </summary>
        public void Warn(object message)
        {
            ilog.Warn(getPrefix() + message);
        }

        public void Warn(string message)
        {
            ilog.Warn(getPrefix() + message);
        }

        public void Warn(Exception exc)
        {
            ilog.Warn(getPrefix(), exc);
        }

        public void Warn(string message, Exception exc)
        {
            ilog.Warn(getPrefix() + message, exc);
        }

        public void Warn(string format, object arg0)
        {
            ilog.Warn(getPrefix() + format, arg0);
        }

        public void Warn(string format, object arg0, object arg1)
        {
            ilog.Warn(getPrefix() + format, arg0, arg1);
        }

        public void Warn(string format, object arg0, object arg1, object arg2)
        {
            ilog.Warn(getPrefix() + format, arg0, arg1, arg2);
        }

        public void Warn(string format, params object[] args)
        {
            ilog.Warn(getPrefix() + format, args);
        }

        public void Warn(IFormatProvider provider, string format, params object[] args)
        {
            ilog.Warn(provider, getPrefix() + format, args);
        }

        public void Error(object message)
        {
            ilog.Error(getPrefix() + message);
        }

        public void Error(string message)
        {
            ilog.Error(getPrefix() + message);
        }

        public void Error(Exception exc)
        {
            ilog.Error(getPrefix(), exc);
        }

        public void Error(string message, Exception exc)
        {
            ilog.Error(getPrefix() + message, exc);
        }

        public void Error(string format, object arg0)
        {
            ilog.Error(getPrefix() + format, arg0);
        }

        public void Error(string format, object arg0, object arg1)
        {
            ilog.Error(getPrefix() + format, arg0, arg1);
        }

        public void Error(string format, object arg0, object arg1, object arg2)
        {
            ilog.Error(getPrefix() + format, arg0, arg1, arg2);
        }

        public void Error(string format, params object[] args)
        {
            ilog.Error(getPrefix() + format, args);
        }

        public void Error(IFormatProvider provider, string format, params object[] args)
        {
            ilog.Error(provider, getPrefix() + format, args);
        }

        public void Debug(object message)
        {
            ilog.Debug(getPrefix() + message);
        }

        public void Debug(string message)
        {
            ilog.Debug(getPrefix() + message);
        }

        public void Debug(Exception exc)
        {
            ilog.Debug(getPrefix(), exc);
        }

        public void Debug(string message, Exception exc)
        {
            ilog.Debug(getPrefix() + message, exc);
        }

        public void Debug(string format, object arg0)
        {
            ilog.Debug(getPrefix() + format, arg0);
        }

        public void Debug(string format, object arg0, object arg1)
        {
            ilog.Debug(getPrefix() + format, arg0, arg1);
        }

        public void Debug(string format, object arg0, object arg1, object arg2)
        {
            ilog.Debug(getPrefix() + format, arg0, arg1, arg2);
        }

        public void Debug(string format, params object[] args)
        {
            ilog.Debug(getPrefix() + format, args);
        }

        public void Debug(IFormatProvider provider, string format, params object[] args)
        {
           ilog.Debug(provider, getPrefix() + format, args);
        }

        public void Fatal(object message)
        {
            ilog.Fatal(getPrefix() + message);
        }

        public void Fatal(string message)
        {
            ilog.Fatal(getPrefix() + message);
        }

        public void Fatal(Exception exc)
        {
            ilog.Fatal(getPrefix(), exc);
        }

        public void Fatal(string message, Exception exc)
        {
            ilog.Fatal(getPrefix() + message, exc);
        }

        public void Fatal(string format, object arg0)
        {
            ilog.Fatal(getPrefix() + format, arg0);
        }

        public void Fatal(string format, object arg0, object arg1)
        {
            ilog.Fatal(getPrefix() + format, arg0, arg1);
        }

        public void Fatal(string format, object arg0, object arg1, object arg2)
        {
            ilog.Fatal(getPrefix() + format, arg0, arg1, arg2);
        }

        public void Fatal(string format, params object[] args)
        {
            ilog.Fatal(getPrefix() + format, args);
        }

        public void Fatal(IFormatProvider provider, string format, params object[] args)
        {
            ilog.Fatal(provider, getPrefix() + format, args);
        }

        #region not logging methods

        /// <summary>
        /// Returns "[" + prefix + "] " for a non-empty prefix, so "db" gives "[db] ". Null or empty
        /// gives an empty string, so a wrapper without a prefix adds nothing to messages.
        /// </summary>
        private static string WrapPrefix(string prefix)
        {
            return !string.IsNullOrEmpty(prefix)
                ? "[" + prefix + "] "
                : string.Empty;
        }

        /// <summary>
        /// The level flags keep no copy here: reads and writes go straight to the wrapped log, so a
        /// write through the wrapper lands on the wrapped log itself.
        /// </summary>
        public bool IsInfoEnabled
        {
            get { return ilog.IsInfoEnabled;}
            set { ilog.IsInfoEnabled = value;}
        }

        public bool IsWarnEnabled
        {
            get { return ilog.IsWarnEnabled; }
            set { ilog.IsWarnEnabled = value; }
        }

        public bool IsDebugEnabled
        {
            get { return ilog.IsDebugEnabled; }
            set { ilog.IsDebugEnabled = value; }
        }

        public bool IsErrorEnabled
        {
            get { return ilog.IsErrorEnabled; }
            set { ilog.IsErrorEnabled = value; }
        }

        public bool IsFatalEnabled
        {
            get { return ilog.IsFatalEnabled; }
            set { ilog.IsFatalEnabled = value; }
        }

        /// <summary>
        /// Exposes the wrapped log to satisfy IILogWrapper, which lets a caller log without the
        /// prefix.
        /// </summary>
        public ILog BaseLog
        {
            get { return ilog; }
        }

        /// <summary>
        /// Returns the wrapped form, brackets and trailing space included; with the delegate
        /// constructor, each read calls the delegate again.
        /// </summary>
        public string Prefix
        {
            get { return getPrefix(); }
        }

        #endregion
    }
}

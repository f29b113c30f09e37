/*
 * Defines the logging contract used in this namespace. It has five levels (Info, Warn, Debug,
 * Error and Fatal), each with the same nine overloads, plus a settable enabled flag per level.
 * Implementations decide how messages are formatted and written. PrefixedILogWrapper forwards
 * every overload to another ILog, and StopwatchLog writes through the plain and formatted
 * overloads.
 */
using System;
using JetBrains.Annotations;

namespace Kontur.Logging
{
    /// <summary>
    /// An implementation must supply all forty-five logging methods and five flags. A wrapper that
    /// changes the text has to handle each overload itself.
    /// </summary>
    public interface ILog
    {
        /// <summary>
        /// The first four overloads of each level take an object, a plain string, an exception
        /// alone, or a message with an exception, and none of them involves formatting arguments.
        /// </summary>
        void Info(object message);
        void Info(string message);
        void Info(Exception exc);
        void Info(string message, Exception exc);
        /// <summary>
        /// StringFormatMethod from JetBrains.Annotations marks the format parameter so the analyzer
        /// can check placeholders against the arguments; it has no effect at run time.
        /// </summary>
        [StringFormatMethod("format")]
        void Info(string format, object arg0);
        [StringFormatMethod("format")]
        void Info(string format, object arg0, object arg1);
        [StringFormatMethod("format")]
        void Info(string format, object arg0, object arg1, object arg2);
        [StringFormatMethod("format")]
        void Info(string format, params object[] args);
        /// <summary>
        /// Takes a format provider for the arguments, ahead of the format string.
        /// </summary>
        [StringFormatMethod("format")]
        void Info(IFormatProvider provider, string format, params object[] args);

        void Warn(object message);
        void Warn(string message);
        void Warn(Exception exc);
        void Warn(string message, Exception exc);
        [StringFormatMethod("format")]
        void Warn(string format, object arg0);
        [StringFormatMethod("format")]
        void Warn(string format, object arg0, object arg1);
        [StringFormatMethod("format")]
        void Warn(string format, object arg0, object arg1, object arg2);
        [StringFormatMethod("format")]
        void Warn(string format, params object[] args);
        [StringFormatMethod("format")]
        void Warn(IFormatProvider provider, string format, params object[] args);

        void Debug(object message);
        void Debug(string message);
        void Debug(Exception exc);
        void Debug(string message, Exception exc);
        [StringFormatMethod("format")]
        void Debug(string format, object arg0);
        [StringFormatMethod("format")]
        void Debug(string format, object arg0, object arg1);
        [StringFormatMethod("format")]
        void Debug(string format, object arg0, object arg1, object arg2);
        [StringFormatMethod("format")]
        void Debug(string format, params object[] args);
        [StringFormatMethod("format")]
        void Debug(IFormatProvider provider, string format, params object[] args);

        void Error(object message);
        void Error(string message);
        void Error(Exception exc);
        void Error(string message, Exception exc);
        [StringFormatMethod("format")]
        void Error(string format, object arg0);
        [StringFormatMethod("format")]
        void Error(string format, object arg0, object arg1);
        [StringFormatMethod("format")]
        void Error(string format, object arg0, object arg1, object arg2);
        [StringFormatMethod("format")]
        void Error(string format, params object[] args);
        [StringFormatMethod("format")]
        void Error(IFormatProvider provider, string format, params object[] args);

        void Fatal(object message);
        void Fatal(string message);
        void Fatal(Exception exc);
        void Fatal(string message, Exception exc);
        [StringFormatMethod("format")]
        void Fatal(string format, object arg0);
        [StringFormatMethod("format")]
        void Fatal(string format, object arg0, object arg1);
        [StringFormatMethod("format")]
        void Fatal(string format, object arg0, object arg1, object arg2);
        [StringFormatMethod("format")]
        void Fatal(string format, params object[] args);
        [StringFormatMethod("format")]
        void Fatal(IFormatProvider provider, string format, params object[] args);

        /// <summary>
        /// The flags are writable through the interface, so any holder of an ILog can switch a
        /// level on or off; PrefixedILogWrapper passes these writes straight to its wrapped log.
        /// </summary>
        bool IsInfoEnabled { get; set;  }
        bool IsWarnEnabled { get; set; }
        bool IsDebugEnabled { get; set; }
        bool IsErrorEnabled { get; set; }
        bool IsFatalEnabled { get; set; }
    }
}

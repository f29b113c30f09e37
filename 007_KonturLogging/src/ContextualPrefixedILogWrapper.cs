/*
 * Wraps an ILog and puts the current logging context prefix in front of every message or format
 * string before passing it on. The prefix is read from LoggingContext on each call rather than
 * stored, so a ContextualLogPrefix scope opened after the wrapper was made still shows up in its
 * output. The wrapper does no level filtering of its own: its IsXxxEnabled properties read and
 * write the wrapped log's flags, and whether anything is written is left to that log.
 */
using System;

namespace Kontur.Logging
{
    public class ContextualPrefixedILogWrapper : IILogWrapper, ILog
    {
        /// <summary>
        /// The target of every call; it is also exposed as BaseLog.
        /// </summary>
        private readonly ILog log;

        public ContextualPrefixedILogWrapper(ILog log)
        {
            this.log = log;
        }

        /// <summary>
        /// Prefix + message is a string, so the wrapped log's string overload is called, not its
        /// object overload. A null message yields just the prefix, because string concatenation
        /// treats null as empty.
        /// </summary>
        public void Info(object message)
        {            
            log.Info(Prefix + message);
        }

        public void Info(string message)
        {            
            log.Info(Prefix + message);
        }

        /// <summary>
        /// With no message of its own, the prefix alone becomes the message text, and the call goes
        /// to the wrapped log's (string, Exception) overload.
        /// </summary>
        public void Info(Exception exc)
        {            
            log.Info(Prefix, exc);
        }
        
        public void Info(string message, Exception exc)
        {            
            log.Info(Prefix + message, exc);
        }

        /// <summary>
        /// Only the format string gets the prefix; the argument values are passed through
        /// unchanged.
        /// </summary>
        public void Info(string format, object arg0)
        {            
            log.Info(Prefix + format, arg0);
        }

        public void Info(string format, object arg0, object arg1)
        {            
            log.Info(Prefix + format, arg0, arg1);
        }

        public void Info(string format, object arg0, object arg1, object arg2)
        {            
            log.Info(Prefix + format, arg0, arg1, arg2);
        }

        /// <summary>
        /// args is passed on as the params array itself, not nested inside another array.
        /// </summary>
        public void Info(string format, params object[] args)
        {            
            log.Info(Prefix + format, args);
        }

        /// <summary>
        /// The provider stays first and the prefixed format second, matching the wrapped log's
        /// parameter order.
        /// </summary>
        public void Info(IFormatProvider provider, string format, params object[] args)
        {            
            log.Info(provider, Prefix + format, args);
        }

        /// <summary>
        /// Warn, Error, Debug and Fatal repeat the Info pattern for their own level.
        /// </summary>
        public void Warn(object message)
        {
            log.Warn(Prefix + message);
        }

        public void Warn(string message)
        {
            log.Warn(Prefix + message);
        }

        /// <summary>
        /// As in Info(Exception), the prefix is sent as the message text next to the exception.
        /// </summary>
        public void Warn(Exception exc)
        {
            log.Warn(Prefix, exc);
        }

        public void Warn(string message, Exception exc)
        {
            log.Warn(Prefix + message, exc);
        }

        public void Warn(string format, object arg0)
        {
            log.Warn(Prefix + format, arg0);
        }

        public void Warn(string format, object arg0, object arg1)
        {
            log.Warn(Prefix + format, arg0, arg1);
        }

        public void Warn(string format, object arg0, object arg1, object arg2)
        {
            log.Warn(Prefix + format, arg0, arg1, arg2);
        }

        public void Warn(string format, params object[] args)
        {
            log.Warn(Prefix + format, args);
        }

        public void Warn(IFormatProvider provider, string format, params object[] args)
        {
            log.Warn(provider, Prefix + format, args);
        }


        public void Error(object message)
        {
            log.Error(Prefix + message);
        }

        public void Error(string message)
        {
            log.Error(Prefix + message);
        }

        public void Error(Exception exc)
        {
            log.Error(Prefix, exc);
        }

        public void Error(string message, Exception exc)
        {
            log.Error(Prefix + message, exc);
        }

        public void Error(string format, object arg0)
        {
            log.Error(Prefix + format, arg0);
        }

        public void Error(string format, object arg0, object arg1)
        {
            log.Error(Prefix + format, arg0, arg1);
        }

        public void Error(string format, object arg0, object arg1, object arg2)
        {
            log.Error(Prefix + format, arg0, arg1, arg2);
        }
   
        public void Error(string format, params object[] args)
        {
            log.Error(Prefix + format, args);
        }

        public void Error(IFormatProvider provider, string format, params object[] args)
        {
            log.Error(provider, Prefix + format, args);
        }

        /// <summary>
        /// The prefixed string is built even when Debug is off in the wrapped log, because this
        /// wrapper does not check IsDebugEnabled before concatenating.
        /// </summary>
        public void Debug(object message)
        {
            log.Debug(Prefix + message);
        }

        public void Debug(string message)
        {
            log.Debug(Prefix + message);
        }

        public void Debug(Exception exc)
        {
            log.Debug(Prefix, exc);
        }

        public void Debug(string message, Exception exc)
        {
            log.Debug(Prefix + message, exc);
        }

        public void Debug(string format, object arg0)
        {
            log.Debug(Prefix + format, arg0);
        }

        public void Debug(string format, object arg0, object arg1)
        {
            log.Debug(Prefix + format, arg0, arg1);
        }

        public void Debug(string format, object arg0, object arg1, object arg2)
        {
            log.Debug(Prefix + format, arg0, arg1, arg2);
        }
        
        public void Debug(string format, params object[] args)
        {
            log.Debug(Prefix + format, args);
        }

        public void Debug(IFormatProvider provider, string format, params object[] args)
        {
            log.Debug(provider, Prefix + format, args);
        }

        public void Fatal(object message)
        {
            log.Fatal(Prefix + message);
        }

        public void Fatal(string message)
        {
            log.Fatal(Prefix + message);
        }

        public void Fatal(Exception exc)
        {
            log.Fatal(Prefix, exc);
        }

        public void Fatal(string message, Exception exc)
        {
            log.Fatal(Prefix + message, exc);
        }

        public void Fatal(string format, object arg0)
        {
            log.Fatal(Prefix + format, arg0);
        }

        public void Fatal(string format, object arg0, object arg1)
        {
            log.Fatal(Prefix + format, arg0, arg1);
        }

        public void Fatal(string format, object arg0, object arg1, object arg2)
        {
            log.Fatal(Prefix + format, arg0, arg1, arg2);
        }
    
        public void Fatal(string format, params object[] args)
        {
            log.Fatal(Prefix + format, args);
        }

        public void Fatal(IFormatProvider provider, string format, params object[] args)
        {
            log.Fatal(provider, Prefix + format, args);
        }

        /// <summary>
        /// Both the getter and the setter go straight to the wrapped log, so setting a level here
        /// changes it for every other user of that log too.
        /// </summary>
        public bool IsInfoEnabled
        {
            get { return log.IsInfoEnabled; }
            set { log.IsInfoEnabled = value; }
        }
        public bool IsWarnEnabled
        {
            get { return log.IsWarnEnabled; }
            set { log.IsWarnEnabled = value; }
        }
        public bool IsDebugEnabled
        {
            get { return log.IsDebugEnabled; }
            set { log.IsDebugEnabled = value; }
        }
        public bool IsErrorEnabled
        {
            get { return log.IsErrorEnabled; }
            set { log.IsErrorEnabled = value; }
        }
        public bool IsFatalEnabled
        {
            get { return log.IsFatalEnabled; }
            set { log.IsFatalEnabled = value; }
        }
        /// <summary>
        /// The wrapped log itself; writing through it directly bypasses the prefix.
        /// </summary>
        public ILog BaseLog
        { get { return log; } }

        /// <summary>
        /// This is read afresh each time it is used, so two calls made in different scopes can
        /// carry different prefixes.
        /// </summary>
        public string Prefix
        { get { return LoggingContext.Prefix; } }
    }
}

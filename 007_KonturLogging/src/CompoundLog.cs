/*
 * Fans a single logging call out to several ILog instances. Each level has its own on/off flag,
 * held by the compound itself. A call on a disabled level returns before any child is touched. An
 * enabled call is passed unchanged, with the same overload and arguments, to every child in array
 * order. The flags are all set true by the constructor and are separate from the children's own
 * level settings, which still apply to what each child writes. The child array is held and exposed
 * by reference, so whoever holds it shares the list of targets.
 */
using System;

namespace Kontur.Logging
{
    public class CompoundLog : ILog
    {
        /// <summary>
        /// The targets, in call order. The array is kept as given: when a caller passes an existing
        /// array to the params parameter, that same array is stored, so later changes to it change
        /// where messages go.
        /// </summary>
        private readonly ILog[] ilogs;

        /// <summary>
        /// Calling with no arguments gives an empty array, so every call becomes a no-op. Passing
        /// null stores null, and the first enabled call then fails with NullReferenceException at
        /// ilogs.Length.
        /// </summary>
        public CompoundLog(params ILog[] ilogs)
        {
            this.ilogs = ilogs;
            // Without this step the auto-properties would stay false and every call would be
            // dropped until a level was enabled.
            EnableAllLevels();
        }

        /// <summary>
        /// Turns on only the compound's own five level flags; the children's flags are neither read
        /// nor changed. It can be called again after individual flags were switched off, to reset
        /// them all.
        /// </summary>
        public void EnableAllLevels()
        {
            IsInfoEnabled = true;
            IsWarnEnabled = true;

            IsDebugEnabled = true;
            IsErrorEnabled = true;
            IsFatalEnabled = true;
        }

        #region ILOG methods

        /// <summary>
        /// Every method below follows the same pattern: check this object's flag for the level,
        /// then call the matching overload on each child. An exception thrown by one child leaves
        /// the loop, so children after it in the array do not get the message.
        /// </summary>
        public void Info(object message)
        {
            if (!IsInfoEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Info(message);
        }
        public void Info(string message)
        {
            if (!IsInfoEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Info(message);
        }
        /// <summary>
        /// The exception alone is forwarded and no message text is built here, so each child
        /// formats it in its own way.
        /// </summary>
        public void Info(Exception exc)
        {
            if (!IsInfoEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Info(exc);
        }
        public void Info(string message, Exception exc)
        {
            if (!IsInfoEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Info(message, exc);
        }
        public void Info(string format, object arg0)
        {
            if (!IsInfoEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Info(format, arg0);
        }
        public void Info(string format, object arg0, object arg1)
        {
            if (!IsInfoEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Info(format, arg0, arg1);
        }
        public void Info(string format, object arg0, object arg1, object arg2)
        {
            if (!IsInfoEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Info(format, arg0, arg1, arg2);
        }
        /// <summary>
        /// args is an object[], so it reaches the child as its params array itself, not wrapped in
        /// a one-element array. Children therefore receive the same argument list the caller gave.
        /// </summary>
        public void Info(string format, params object[] args)
        {
            if (!IsInfoEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Info(format, args);
        }
        /// <summary>
        /// The format provider is handed through untouched, so culture-specific formatting is done
        /// by each child.
        /// </summary>
        public void Info(IFormatProvider provider, string format, params object[] args)
        {
            if (!IsInfoEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Info(provider, format, args);
        }

        /// <summary>
        /// The Warn overloads mirror the Info ones but are gated by IsWarnEnabled.
        /// </summary>
        public void Warn(object message)
        {
            if (!IsWarnEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Warn(message);
        }
        public void Warn(string message)
        {
            if (!IsWarnEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Warn(message);
        }
        public void Warn(Exception exc)
        {
            if (!IsWarnEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Warn(exc);
        }
        public void Warn(string message, Exception exc)
        {
            if (!IsWarnEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Warn(message, exc);
        }
        public void Warn(string format, object arg0)
        {
            if (!IsWarnEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Warn(format, arg0);
        }
        public void Warn(string format, object arg0, object arg1)
        {
            if (!IsWarnEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Warn(format, arg0, arg1);
        }
        public void Warn(string format, object arg0, object arg1, object arg2)
        {
            if (!IsWarnEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Warn(format, arg0, arg1, arg2);
        }
        public void Warn(string format, params object[] args)
        {
            if (!IsWarnEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Warn(format, args);
        }
        public void Warn(IFormatProvider provider, string format, params object[] args)
        {
            if (!IsWarnEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Warn(provider, format, args);
        }

        /// <summary>
        /// The Error overloads are gated by IsErrorEnabled. Switching that flag off here silences
        /// errors for all children at once while leaving their own flags as they are.
        /// </summary>
        public void Error(object message)
        {
            if (!IsErrorEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Error(message);
        }
        public void Error(string message)
        {
            if (!IsErrorEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Error(message);
        }
        public void Error(Exception exc)
        {
            if (!IsErrorEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Error(exc);
        }
        public void Error(string message, Exception exc)
        {
            if (!IsErrorEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Error(message, exc);
        }
        public void Error(string format, object arg0)
        {
            if (!IsErrorEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Error(format, arg0);
        }
        public void Error(string format, object arg0, object arg1)
        {
            if (!IsErrorEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Error(format, arg0, arg1);
        }
        public void Error(string format, object arg0, object arg1, object arg2)
        {
            if (!IsErrorEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Error(format, arg0, arg1, arg2);
        }
        public void Error(string format, params object[] args)
        {
            if (!IsErrorEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Error(format, args);
        }
        public void Error(IFormatProvider provider, string format, params object[] args)
        {
            if (!IsErrorEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Error(provider, format, args);
        }

        /// <summary>
        /// The Debug overloads are gated by IsDebugEnabled. Because the check happens before the
        /// loop, a disabled level costs one flag read no matter how many children there are.
        /// </summary>
        public void Debug(object message)
        {
            if (!IsDebugEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Debug(message);
        }
        public void Debug(string message)
        {
            if (!IsDebugEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Debug(message);
        }
        public void Debug(Exception exc)
        {
            if (!IsDebugEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Debug(exc);
        }
        public void Debug(string message, Exception exc)
        {
            if (!IsDebugEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Debug(message, exc);
        }
        public void Debug(string format, object arg0)
        {
            if (!IsDebugEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Debug(format, arg0);
        }
        public void Debug(string format, object arg0, object arg1)
        {
            if (!IsDebugEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Debug(format, arg0, arg1);
        }
        public void Debug(string format, object arg0, object arg1, object arg2)
        {
            if (!IsDebugEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Debug(format, arg0, arg1, arg2);
        }
        public void Debug(string format, params object[] args)
        {
            if (!IsDebugEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Debug(format, args);
        }
        public void Debug(IFormatProvider provider, string format, params object[] args)
        {
            if (!IsDebugEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Debug(provider, format, args);
        }

        /// <summary>
        /// The Fatal overloads are gated by IsFatalEnabled alone. Fatal is not tied to Error, so
        /// turning Error off does not stop fatal messages.
        /// </summary>
        public void Fatal(object message)
        {
            if (!IsFatalEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Fatal(message);
        }
        public void Fatal(string message)
        {
            if (!IsFatalEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Fatal(message);
        }
        public void Fatal(Exception exc)
        {
            if (!IsFatalEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Fatal(exc);
        }
        public void Fatal(string message, Exception exc)
        {
            if (!IsFatalEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Fatal(message, exc);
        }
        public void Fatal(string format, object arg0)
        {
            if (!IsFatalEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Fatal(format, arg0);
        }
        public void Fatal(string format, object arg0, object arg1)
        {
            if (!IsFatalEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Fatal(format, arg0, arg1);
        }
        public void Fatal(string format, object arg0, object arg1, object arg2)
        {
            if (!IsFatalEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Fatal(format, arg0, arg1, arg2);
        }
        public void Fatal(string format, params object[] args)
        {
            if (!IsFatalEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Fatal(format, args);
        }
        public void Fatal(IFormatProvider provider, string format, params object[] args)
        {
            if (!IsFatalEnabled) return;
            for (var i = 0; i < ilogs.Length; i++)
                ilogs[i].Fatal(provider, format, args);
        }
        #endregion

        /// <summary>
        /// Plain settable flags local to the compound. Setting one to false stops the fan-out for
        /// that level; setting one to true does not change any child's own flag.
        /// </summary>
        public bool IsInfoEnabled { get; set; }
        public bool IsWarnEnabled { get; set; }
        public bool IsDebugEnabled { get; set; }
        public bool IsErrorEnabled { get; set; }
        public bool IsFatalEnabled { get; set; }

        /// <summary>
        /// Returns the internal array itself, not a copy, so replacing an element through it
        /// redirects later calls.
        /// </summary>
        public ILog[] InternalLoggers
        { get { return ilogs; }}
    }
}

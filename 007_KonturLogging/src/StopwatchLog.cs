/*
 * Times a named operation and reports it through an ILog. Creating an instance starts a Stopwatch
 * and writes a Begin line at Info. The Info and Error methods write progress lines with the
 * elapsed time, and the StopWith methods write the End line at Info, Warn or Error. Each reporting
 * method catches its own exceptions, such as a format string that doesn't match its args, and logs
 * them at Error instead of throwing. The Exec helpers run a delegate between these steps, name the
 * operation after the delegate's method, log the result or exception, and rethrow failures.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace Kontur.Logging
{
    public class StopwatchLog
    {
        #region fields&propetries

        /// <summary>
        /// Started in the constructor and never stopped, so each report reads the running time
        /// since creation.
        /// </summary>
        private Stopwatch stopwatch;
        private string processName;
        private ILog log;

        public ILog Log
        {
            get { return log; }
        }

        #endregion

        /// <summary>
        /// Private, so instances come only from StartNew. The Begin line is written after the
        /// stopwatch starts; for processName "Load" it logs the format "Begin '{0}'" with "Load".
        /// </summary>
        private StopwatchLog(string processName, ILog log)
        {
            this.processName = processName;
            this.log = log;
            stopwatch = Stopwatch.StartNew();
            log.Info("Begin '{0}'", processName);
        }

        /// <summary>
        /// No formatting happens here: processName is passed only as an argument, never as a
        /// format.
        /// </summary>
        public static StopwatchLog StartNew(ILog log, string processName)
        {
            return new StopwatchLog(processName, log);
        }

        /// <summary>
        /// Formats processName with args first, so "Load {0}" with 3 gives "Load 3". If formatting
        /// or the Begin write throws, the exception text is logged at Error and null is returned
        /// instead of an instance.
        /// </summary>
        public static StopwatchLog StartNew(ILog log, string processName, params object[] args)
        {
            try
            {
                return new StopwatchLog(String.Format(processName, args), log);
            }
            catch(Exception exc)
            {
                log.Error(exc.ToString());
                return null;
            }
        }

        /// <summary>
        /// Writes a progress line without stopping the timer. For processName "Load", extendInfo
        /// "rows={0}" and args 5 it gives "'Load': elapsed=&lt;time&gt;, rows=5"; extendInfo is
        /// formatted here, and the outer template goes to the log's format overload.
        /// </summary>
        public void Info(string extendInfo, params object[] args)
        {
            try
            {
                log.Info("'{0}': elapsed={1}, {2}", processName, stopwatch.Elapsed,
                    String.Format(extendInfo, args));
            }
            catch(Exception exc)
            {
                // A failure in String.Format or in the log call is reported at Error as the
                // exception's text instead of reaching the caller.
                log.Error(exc.ToString());
            }
        }

        public void Error(string extendInfo, params object[] args)
        {
            try
            {
                log.Error("'{0}': elapsed={1}, {2}", processName, stopwatch.Elapsed,
                    String.Format(extendInfo, args));
            }
            catch(Exception exc)
            {
                log.Error(exc.ToString());
            }
        }

        /// <summary>
        /// Writes the End line at Info. The stopwatch keeps running, so calling a StopWith method
        /// twice logs two End lines, the second with a larger elapsed time.
        /// </summary>
        public void StopWithLog(string extendInfo, params object[] args)
        {
            try
            {
                log.Info("End '{0}': elapsed={1}, {2}", processName, stopwatch.Elapsed,
                    String.Format(extendInfo, args));
            }
            catch(Exception exc)
            {
                log.Error(exc.ToString());
            }
        }
        
        public void StopWithWarn(string extendInfo, params object[] args)
        {
            try
            {
                log.Warn("End '{0}': elapsed={1}, {2}", processName, stopwatch.Elapsed,
                    String.Format(extendInfo, args));
            }
            catch(Exception exc)
            {
                log.Error(exc.ToString());
            }
        }

        public void StopWithError(string extendInfo, params object[] args)
        {
            try
            {
                log.Error("End '{0}': elapsed={1}, {2}", processName, stopwatch.Elapsed,
                    String.Format(extendInfo, args));
            }
            catch(Exception exc)
            {
                log.Error(exc.ToString());
            }
        }

        /// <summary>
        /// The parameterless forms leave off the trailing ", info" part of the End line.
        /// </summary>
        public void StopWithError()
        {
            try
            {
                log.Error("End '{0}': elapsed={1}", processName, stopwatch.Elapsed);
            }
            catch(Exception exc)
            {
                log.Error(exc.ToString());
            }
        }

        public void StopWithLog()
        {
            try
            {
                log.Info("End '{0}': elapsed={1}", processName, stopwatch.Elapsed);
            }
            catch(Exception exc)
            {
                log.Error(exc.ToString());
            }
        }

        #region Exec

        /// <summary>
        /// These overloads bind the arguments into a closure but pass the original delegate's
        /// Method, so the logged name is that delegate's method rather than the closure's.
        /// </summary>
        public static void ExecA(ILog log, Action action, string extendInfo = null, params object[] args)
        {
            ExecA(log, action, action.Method, extendInfo, args);
        }

        public static TResult ExecF<TResult>(ILog log, Func<TResult> action, Func<TResult, string> resultToString = null, string extendInfo = null, params object[] args)
        {
            return ExecF(log, action, action.Method, resultToString, extendInfo, args);
        }

        public static void ExecA<T>(ILog log, Action<T> action, T t, string extendInfo = null, params object[] args)
        {
            ExecA(log, () => action(t), action.Method, extendInfo, args);
        }

        public static TResult ExecF<T, TResult>(ILog log, Func<T, TResult> action, T t, Func<TResult, string> resultToString = null, string extendInfo = null, params object[] args)
        {
            return ExecF(log, () => action(t), action.Method, resultToString, extendInfo, args);
        }

        public static void ExecA<T1, T2>(ILog log, Action<T1, T2> action, T1 t1, T2 t2, string extendInfo = null, params object[] args)
        {
            ExecA(log, () => action(t1, t2), action.Method, extendInfo, args);
        }

        public static TResult ExecF<T1, T2, TResult>(ILog log, Func<T1, T2, TResult> action, T1 t1, T2 t2, Func<TResult, string> resultToString = null, string extendInfo = null, params object[] args)
        {
            return ExecF(log, () => action(t1, t2), action.Method, resultToString, extendInfo, args);
        }

        public static void ExecA<T1, T2, T3>(ILog log, Action<T1, T2, T3> action, T1 t1, T2 t2, T3 t3, string extendInfo = null, params object[] args)
        {
            ExecA(log, () => action(t1, t2, t3), action.Method, extendInfo, args);
        }

        public static TResult ExecF<T1, T2, T3, TResult>(ILog log, Func<T1, T2, T3, TResult> action, T1 t1, T2 t2, T3 t3, Func<TResult, string> resultToString = null, string extendInfo = null, params object[] args)
        {
            return ExecF(log, () => action(t1, t2, t3), action.Method, resultToString, extendInfo, args);
        }

        public static void ExecA<T1, T2, T3, T4>(ILog log, Action<T1, T2, T3, T4> action, T1 t1, T2 t2, T3 t3, T4 t4, string extendInfo = null, params object[] args)
        {
            ExecA(log, () => action(t1, t2, t3, t4), action.Method, extendInfo, args);
        }

        public static TResult ExecF<T1, T2, T3, T4, TResult>(ILog log, Func<T1, T2, T3, T4, TResult> action, T1 t1, T2 t2, T3 t3, T4 t4, Func<TResult, string> resultToString = null, string extendInfo = null, params object[] args)
        {
            return ExecF(log, () => action(t1, t2, t3, t4), action.Method, resultToString, extendInfo, args);
        }

        /// <summary>
        /// With method name "LoadUser", extendInfo "id={0}" and args 7, the process is named
        /// "LoadUser: id=7"; without extendInfo it is just "LoadUser".
        /// </summary>
        public static TResult ExecF<TResult>(ILog log, Func<TResult> action, MethodInfo method, Func<TResult, string> resultToString = null, string extendInfo = null, params object[] args)
        {
            // This String.Format is outside any try, so an extendInfo that doesn't match args
            // throws here, before anything is logged or run.
            var extraInfo = extendInfo != null ? ": " + String.Format(extendInfo, args) : ""; 
            // method.Name and extraInfo go in as arguments to "{0}{1}", so braces inside them are
            // not parsed again by StartNew.
            var sw = StartNew(log, "{0}{1}", method.Name, extraInfo);
            try
            {
                var result = action();
                // resultToString runs inside the try, so if it throws, an Error End line is logged
                // and that exception is rethrown even though the action succeeded.
                if (resultToString != null)
                {
                    sw.StopWithLog("result={0}", resultToString(result));
                }
                else
                {
                    sw.StopWithLog();
                }

                return result;
            }
            catch(Exception exc)
            {
                // The exception's text fills the End line at Error, and the bare throw then
                // rethrows the original exception with its stack trace.
                sw.StopWithError("{0}", exc);
                throw;
            }
        }

        public static void ExecA(ILog log, Action action, MethodInfo method, string extendInfo = null, params object[] args)
        {
            var extraInfo = extendInfo != null ? ": " + String.Format(extendInfo, args) : "";
            var sw = StartNew(log, "{0}{1}", method.Name, extraInfo);
            try
            {
                action();
                sw.StopWithLog();
            }
            catch(Exception exc)
            {
                sw.StopWithError("{0}", exc);
                throw;
            }
        }

        #endregion
    }
}

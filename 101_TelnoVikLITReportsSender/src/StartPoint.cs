/*
 * Process entry point. It enables visual styles and strict cross-thread checks. For the
 * ReportsSender application only, it sets up assembly resolution and log4net and sends a launch
 * metric. It then installs handlers for UI-thread and AppDomain exceptions that log the error and
 * show it, runs the detected application through Runner, and returns 0 on success or 1 on failure
 * or exception. Cleanup in finally sends the shutdown metric (ReportsSender only), stops the
 * background task scheduler and flushes the reporting client; each step catches and logs its own
 * errors, so cleanup never changes the exit code.
 */
using System;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using log4net;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.BackgroundTasks;
using TelnoVik.LIT.KELite.Core.Exceptions;
using TelnoVik.LIT.KELite.Core.Metrics;
using TelnoVik.LIT.KELite.Core.Service.RichReporting;
using TelnoVik.LIT.KELite.Tools.Assemblies.Resolving;
using TelnoVik.LIT.KELite.Tools.Exceptions;
using TelnoVik.LIT.KELite.Tools.Log4Net;
using TelnoVik.LIT.ReportsSender.Applications.Detectors;

// The tests drive the main window's lists through their providers.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Net48.Tests")]

namespace TelnoVik.LIT.ReportsSender
{
    public static class StartPoint
    {
        /// <summary>
        /// WinForms dialogs and the clipboard need a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.DoEvents();
            // Makes any touch of a control from a non-UI thread throw, even outside the debugger.
            Control.CheckForIllegalCrossThreadCalls = true;
            // Computed before the try block so that finally can use it; Runner.Run repeats the
            // same detection.
            var isReportsSenderApplication = IsReportsSenderApplication(args);
            try
            {
                if (isReportsSenderApplication)
                {
                    AssemblyResolver.Initialize();
                    new Log4netInitializer(typeof(KELiteCore).Assembly);
                    TrySubmitApplicationLaunch();
                }

                // The handlers are installed after the initialization steps, so an exception from
                // those steps reaches the catch block below instead.
                Application.ThreadException += (sender, eventArgs) => HandleException(eventArgs.Exception);
                AppDomain.CurrentDomain.UnhandledException += (sender, eventArgs) =>
                {
                    // ExceptionObject need not be an Exception; anything else is ignored.
                    var exception = eventArgs.ExceptionObject as Exception;
                    if (exception != null)
                        HandleException(exception);
                };

                var isSuccess = Runner.Run(args);
                return isSuccess ? 0 : 1;
            }
            catch (Exception exception)
            {
                HandleException(exception);
                return 1;
            }
            finally
            {
                if (isReportsSenderApplication)
                    TrySubmitApplicationShutdown();
                TryStopBackgroundTasksQueueScheduler();
                TryFlushRichReportingClient();
            }
        }

        private static void HandleException(Exception exception)
        {
            LogException(exception);
            ShowException(exception);
        }

        private static void LogException(Exception exception)
        {
            // Finds the first ReflectionTypeLoadException in the inner chain. Its loader errors
            // are added to the message only when the tool returns non-blank text.
            var reflectionTypeLoadException = new InnerExceptionFinder().FindFirst<ReflectionTypeLoadException>(exception);
            var reflectionMessage = new ReflectionTypeLoadExceptionTool().ConvertLoaderExceptionsToString(reflectionTypeLoadException);

            var message = new StringBuilder();
            message.Append("Unhandled exception. ");
            if (!string.IsNullOrWhiteSpace(reflectionMessage))
            {
                message.AppendLine("The following issues occurred during types loading:");
                message.AppendLine(reflectionMessage);
            }
            log.Error(message.ToString(), exception);
        }

        private static void ShowException(Exception exception)
        {
            try
            {
                ErrorInfoForm.ShowException("Во время выполнения произошла следующая необработанная ошибка", exception);
            }
            catch (Exception exc)
            {
                // When the error form itself fails, the message box shows that second exception,
                // not the original.
                MessageBox.Show(exc.ToString(), "Во время выполнения произошла следующая необработанная ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private static bool IsReportsSenderApplication(string[] args)
        {
            return ApplicationNameDetector.DetectFor(args) == ApplicationName.ReportsSender;
        }

        private static void TrySubmitApplicationLaunch()
        {
            TrySubmitApplicationSession(sender => sender.SubmitApplicationLaunch(), "launch");
        }

        private static void TrySubmitApplicationShutdown()
        {
            TrySubmitApplicationSession(sender => sender.SubmitApplicationShutdown(), "shutdown");
        }

        /// <summary>
        /// Resolves the metrics sender from the container on each call; name serves only to label
        /// the log entry.
        /// </summary>
        private static void TrySubmitApplicationSession(Action<ISessionMetricsSender> submit, string name)
        {
            try
            {
                submit(KEContainer.Instance.Get<ISessionMetricsSender>());
            }
            catch (Exception exc)
            {
                log.Error($"Error while trying to send application '{name}' metrics", exc);
            }
        }

        private static void TryStopBackgroundTasksQueueScheduler()
        {
            try
            {
                KEContainer.Instance.Get<IBackgroundTasksQueueScheduler>().Stop();
            }
            catch (Exception exc)
            {
                log.Error("Error while trying stop BackgroundTasksQueueScheduler", exc);
            }
        }

        private static void TryFlushRichReportingClient()
        {
            try
            {
                KEContainer.Instance.Get<IReportingApiClientHolder>().Flush();
            }
            catch (Exception exc)
            {
                log.Warn("Error while trying flush rich.reporting client", exc);
            }
        }

        private static readonly ILog log = LogManager.GetLogger("");
    }
}

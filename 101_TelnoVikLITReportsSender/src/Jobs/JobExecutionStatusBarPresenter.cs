/*
 * Drives a status-bar view from a job controller's events. Each handler is marshalled onto the UI
 * context with a synchronous Send before it touches the view. A run starts by showing the bar and
 * clearing its progress and error mark. Progress events then update the bar and caption.
 * Completion writes a final caption and arms a 30-second timer that hides the bar; while that
 * timer runs, progress is ignored, and a new start stops it.
 */
using System;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Tasks;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.Jobs
{
	internal class JobExecutionStatusBarPresenter
	{
        public JobExecutionStatusBarPresenter([NotNull] IJobExecutionStatusBarView view,
                                              [NotNull] IJobExecutionController jobController,
                                              [NotNull] ISynchronizationContext uiContext)
        {
            if (view == null)
                throw new ArgumentNullException("view");
            if (jobController == null)
                throw new ArgumentNullException("jobController");
            if (uiContext == null)
                throw new ArgumentNullException("uiContext");

            this.view = view;
            // Interval is in milliseconds, so 30 * 1000 is 30 seconds; the timer starts disabled
            // and is armed only by OnWorkCompleted.
            hideUiTimer = new Timer {Enabled = false, Interval = 30 * 1000};
            hideUiTimer.Tick += (sender, e) => HideUiTimerTickHandler();

            jobController.WorkStarted += (args => uiContext.Send(new MethodInvoker(OnWorkStarted)));
            jobController.WorkCompleted +=
                (args => uiContext.Send(new MethodInvoker(() => OnWorkCompleted(args.Cancelled))));
            jobController.CancellationRequested += (() => uiContext.Send(new MethodInvoker(OnCancellationRequested)));
            jobController.ProgressChanged +=
                (args => uiContext.Send(new MethodInvoker(() => OnProgressChanged(args))));
            // The job and error arguments are discarded; only the fact that a failure happened
            // reaches the presenter.
            jobController.JobFailed += ((job, error) => uiContext.Send(new MethodInvoker(OnJobFailed)));
        }

		private void OnWorkStarted()
		{
			if (hideUiTimer.Enabled)
				hideUiTimer.Stop();

            thereWereErrors = false;
		    view.SetVisibility(true);
            view.HideErrorMark();
			view.UpdateProgress(0, 0, string.Empty);
			view.UpdateCaption(string.Empty);
		}
		
        private void OnWorkCompleted(bool userCancelled)
		{
			view.UpdateProgress(0, 0, string.Empty);
			view.UpdateCaption(userCancelled ? "Прервано" : "Готово");
			hideUiTimer.Start();
		}
		
        private void OnCancellationRequested()
		{
			view.UpdateCaption("Остановка...");
		}

	    private void OnProgressChanged(ProgressChangedEventArgs eventArgs)
		{
			// An armed timer means the run has completed, so late progress events must not
			// overwrite the final caption.
			if (hideUiTimer.Enabled)
				return;

		    // ActiveJobIndex is zero-based: with 5 jobs the maximum is 4 and index 2 shows "3 из
		    // 5"; zero jobs gives a maximum of 0 and empty texts.
		    var maxIndex = eventArgs.TotalJobsCount > 0 ? eventArgs.TotalJobsCount - 1 : 0;
            view.UpdateProgress(eventArgs.ActiveJobIndex, maxIndex, FormatDetails(eventArgs));
            view.UpdateCaption(FormatCaption(eventArgs));
		}

        private void OnJobFailed()
        {
            // OnWorkStarted resets the flag, so SignalError fires only on the first failure of
            // each run.
            if (!thereWereErrors)
                view.SignalError();
            thereWereErrors = true;
        }

        private static string FormatCaption(ProgressChangedEventArgs eventArgs)
        {
            if (eventArgs.TotalJobsCount <= 0)
                return string.Empty;
            return "Выполнение задач:";
        }

        private static string FormatDetails(ProgressChangedEventArgs eventArgs)
        {
            if (eventArgs.TotalJobsCount <= 0)
                return string.Empty;
            return string.Format("{0} из {1}", eventArgs.ActiveJobIndex + 1, eventArgs.TotalJobsCount);
        }

		private void HideUiTimerTickHandler()
		{
			try
			{
				view.SetVisibility(false);
			}
			finally
			{
				// The finally block stops the timer even if hiding the view throws, so the tick
				// does not repeat.
				hideUiTimer.Stop();
			}
		}

        [NotNull]
        private readonly IJobExecutionStatusBarView view;
        [NotNull]
		private readonly System.Windows.Forms.Timer hideUiTimer;
	    private bool thereWereErrors;
	}
}

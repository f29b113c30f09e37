/*
 * Sits between the job queue, the background worker and the UI: it starts and cancels work,
 * re-raises worker and queue events as its own, and asks the user before exiting while jobs are
 * unfinished. Worker events are forwarded with translated arguments. Each queue change raises both
 * JobsChanged and a ProgressChanged built from the queue's active job, index and count. SetOwner
 * supplies the parent window used by the exit dialogs and passes it on to the decision maker;
 * until it is called the owner is null.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Tasks;
using TelnoVik.LIT.KELite.Core.Tasks.ErrorPresentations;
using TelnoVik.LIT.KELite.Tools;

#endregion

namespace TelnoVik.LIT.ReportsSender.Jobs
{
    public class JobExecutionController : IJobExecutionController
    {
        public JobExecutionController([NotNull] IJobQueueManager jobQueueManager,
                                      [NotNull] ISynchronizationContext uiContext,
                                      [NotNull] IJobBackgroundWorker backgroundWorker,
                                      [NotNull] IJobDecisionMakerWithUi jobDecisionMaker,
                                      [NotNull] IJobErrorPresentationFactory jobErrorPresentationFactory)
        {
            if (jobQueueManager == null)
                throw new ArgumentNullException("jobQueueManager");
            if (uiContext == null)
                throw new ArgumentNullException("uiContext");
            if (backgroundWorker == null)
                throw new ArgumentNullException("backgroundWorker");
            if (jobDecisionMaker == null)
                throw new ArgumentNullException("jobDecisionMaker");
            if (jobErrorPresentationFactory == null)
                throw new ArgumentNullException("jobErrorPresentationFactory");

            this.jobQueueManager = jobQueueManager;
            this.uiContext = uiContext;
            this.backgroundWorker = backgroundWorker;
            this.jobDecisionMaker = jobDecisionMaker;

            // The lambdas read this controller's event fields when they run, so handlers added to
            // the controller later still receive worker events.
            backgroundWorker.WorkStarted += args => WorkStarted(args);
            backgroundWorker.WorkCompleted += args => WorkCompleted(args);
            backgroundWorker.CancellationRequested += () => CancellationRequested();
            backgroundWorker.JobExecutionFailed += (job, jobCount, error) => JobFailed(job, error);
            // Progress before each job uses the worker's index and count, while the second queue
            // handler below reports progress from the queue's own state.
            backgroundWorker.BeforeJobExecution += (activeJob, jobIndexCount, eventArgs) => ProgressChanged(new ProgressChangedEventArgs(activeJob, jobIndexCount.Index, jobIndexCount.Count));
            backgroundWorker.JobExecutionCompleted += (job, jobCount, result) => JobCompleted(job, result);
            // The factory is captured by this lambda instead of being stored, and each decision is
            // wrapped in a new JobErrorWithDecision before it is raised.
            backgroundWorker.JobFailedAndUserMadeDecision += (job, error, decision) => JobFailedAndUserMadeDecision(new JobErrorWithDecision(job, error, decision, jobErrorPresentationFactory));
            jobQueueManager.JobsChanged += args => JobsChanged(args);
            jobQueueManager.JobsChanged += args => ProgressChanged(new ProgressChangedEventArgs(jobQueueManager.ActiveJob, jobQueueManager.ActiveJobIndex, jobQueueManager.JobsCount));
        }

        public bool IsBusy()
        {
            return backgroundWorker.IsBusy;
        }

        public void StartWork()
        {
            backgroundWorker.Run(jobDecisionMaker);
        }

        public void CancelJobs([NotNull] IList<IJob> jobs)
        {
            jobQueueManager.CancelJobs(jobs, true);
        }

        public void CancelWork()
        {
            backgroundWorker.Cancel();
        }

        public bool DoExit()
        {
            // With no unfinished job, exit is allowed at once without asking.
            if (!jobQueueManager.HaveMatchingJob(queuedJob => !queuedJob.IsFinished()))
                return true;
            // The question asks whether to quit while unfinished jobs remain. The second button,
            // No, is the default, so pressing Enter keeps the program open.
            bool confirmed = MessageBox.Show(owner, "В очереди заданий остались невыполненные задания.\nВы действительно хотите выйти из программы?", "Подтверждение выхода из программы", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes;
            if (confirmed)
            {
                CancelWork();
                IJob job = jobQueueManager.ActiveJob;
                // The worker can still be busy after Cancel returns. Waiting happens only when a
                // job is active; otherwise exit proceeds at once.
                if (backgroundWorker.IsBusy && job != null)
                {
                    var waitJobForm = new WaitJobForm(job.Text());
                    // The handler is attached before ShowDialog because ShowDialog blocks until
                    // the form closes. The close goes through the UI context so it runs on that
                    // context's thread.
                    backgroundWorker.WorkCompleted += userCancelled => uiContext.Send(new MethodInvoker(waitJobForm.Close));
                    waitJobForm.ShowDialog(owner);
                }
            }
            return confirmed;
        }


        public JobFormActionType GetActionType()
        {
            // A busy worker with a pending cancellation gives CanCancel, and a busy one without it
            // gives StartWorkButtonDisableAndCanCouncelJob. An idle worker gives
            // StartWorkButtonEnable while any queued job is unfinished, otherwise
            // AllTasksFinished.
            if (backgroundWorker.IsBusy)
            {
                if (backgroundWorker.CancellationPending)
                    /* Canceling */
                    return JobFormActionType.CanCancel;
                /* Running */
                return JobFormActionType.StartWorkButtonDisableAndCanCouncelJob;
            }
            /* HasJobs*/
            if (jobQueueManager.HaveMatchingJob(queuedJob => !queuedJob.IsFinished()))
                return JobFormActionType.StartWorkButtonEnable;
            /* NoJobs */
            return JobFormActionType.AllTasksFinished;
        }


        /// <summary>
        /// Each event starts with an empty handler, so raising it with no subscribers needs no null
        /// check.
        /// </summary>
        public event Action<WorkStartingEventArgs> WorkStarted = arg => { };
        public event Action<WorkCompletionEventArgs> WorkCompleted = arg => { };
        public event Action CancellationRequested = () => { };
        public event Action<ProgressChangedEventArgs> ProgressChanged = arg => { };
        public event Action<IJob, object> JobCompleted = (job, result) => { };
        public event Action<IJob, Exception> JobFailed = (job, exception) => { };
        public event Action<IJobErrorWithDecision> JobFailedAndUserMadeDecision = arg => { };

        public event Action<IList<IJob>> JobsChanged = arg => { };

        public bool HaveNotFinishedJobs
        {
            get { return jobQueueManager.HaveNotFinishedJobs; }
        }

        public void SetOwner([NotNull] IWin32Window ownerWindow)
        {
            if (ownerWindow == null)
                throw new ArgumentNullException("ownerWindow");
            owner = ownerWindow;
            // The decision maker gets the same window, so its dialogs share the parent used by
            // DoExit.
            jobDecisionMaker.SetOwner(owner);
        }


        [NotNull] private readonly IJobQueueManager jobQueueManager;
        [NotNull] private readonly IJobBackgroundWorker backgroundWorker;
        [NotNull] private readonly IJobDecisionMakerWithUi jobDecisionMaker;
        [NotNull] private readonly ISynchronizationContext uiContext;
        [CanBeNull] private IWin32Window owner;
    }
}

/*
 * Lets the user decide what happens to a failed job. When the base class asks for a decision, the
 * request is run on the UI synchronization context. There a modal form shows the job, its error
 * and whether the job can be executed, skipped or cancelled, and the form's decision is returned.
 * A single attempts counter is kept for the whole instance, updated before each form is shown and
 * handed to it. SetOwner can be called beforehand to give the dialog a parent window.
 */
using System;
using System.Windows.Forms;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core.Tasks;
using TelnoVik.LIT.KELite.Core.Tasks.ErrorPresentations;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;

namespace TelnoVik.LIT.ReportsSender.Jobs
{
    public class JobDecisionMakerWithUi : JobDecisionMakerBase, IJobDecisionMakerWithUi
    {
        public JobDecisionMakerWithUi([NotNull] ISynchronizationContext uiContext,
                                      [NotNull] IJobErrorPresentationFactory jobErrorPresentationFactory,
                                      [NotNull] IReportsSenderSettingsProvider reportsSenderSettingsProvider,
                                      [NotNull] IBrowser browser)
        {
            this.uiContext = uiContext ?? throw new ArgumentNullException(nameof(uiContext));
            this.jobErrorPresentationFactory = jobErrorPresentationFactory ?? throw new ArgumentNullException(nameof(jobErrorPresentationFactory));
            this.reportsSenderSettingsProvider = reportsSenderSettingsProvider ?? throw new ArgumentNullException(nameof(reportsSenderSettingsProvider));
            this.browser = browser ?? throw new ArgumentNullException(nameof(browser));
        }

        /// <summary>
        /// Only non-null windows are accepted, so once an owner is set it cannot be cleared back to
        /// null.
        /// </summary>
        public void SetOwner(IWin32Window ownerWindow)
        {
            if (ownerWindow == null)
                throw new ArgumentNullException(nameof(ownerWindow));
            owner = ownerWindow;
        }

        /// <summary>
        /// The result is read only after Send returns, so it relies on Send having run the delegate
        /// by then. If the delegate never assigns it, the preset Cancel is returned.
        /// </summary>
        protected override JobProcessDecision MakeDecisionImpl(IJob failedJob, Exception error)
        {
            var decision = JobProcessDecision.Cancel;
            uiContext.Send(new MethodInvoker(() => { decision = GetJobDecisionInUiContext(failedJob, error); }));
            return decision;
        }

        private JobProcessDecision GetJobDecisionInUiContext([NotNull] IJob failedJob, [NotNull] Exception error)
        {
            // The attempt is logged before the form is built, so the counter the form receives
            // already includes this failure.
            jobExecutionAttemptsCounter.Log(failedJob);
            using var form = new JobProcessDecisionForm(failedJob, jobExecutionAttemptsCounter, jobErrorPresentationFactory, reportsSenderSettingsProvider, error, failedJob.CanExecute(), failedJob.CanSkip(), failedJob.CanCancel(), browser);
            // ShowDialog blocks until the form closes. If SetOwner was never called, owner is null
            // and the dialog opens with no parent.
            form.ShowDialog(owner);
            return form.JobProcessDecision;
        }

        [CanBeNull]
        private IWin32Window owner;

        [NotNull]
        private readonly ISynchronizationContext uiContext;
        [NotNull]
        private readonly IJobErrorPresentationFactory jobErrorPresentationFactory;
        /// <summary>
        /// One counter per decision maker, so attempt counts add up across every job this instance
        /// is asked about.
        /// </summary>
        [NotNull]
        private readonly JobExecutionAttemptsCounter jobExecutionAttemptsCounter = new JobExecutionAttemptsCounter();
        private readonly IReportsSenderSettingsProvider reportsSenderSettingsProvider;
        private readonly IBrowser browser;
    }
}

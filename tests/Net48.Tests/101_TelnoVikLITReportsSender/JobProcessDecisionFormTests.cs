/*
 * Checks that Escape closes the window asking what to do with a failed job, without choosing to
 * run the job again. A job in the FailedUserDecision state, allowing every choice, is logged once
 * in the attempts counter and the form is shown. Escape then goes through ProcessDialogKey as a
 * keyboard press would. Afterwards the form must be hidden and its decision still Undefined.
 */
using System;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Tasks;
using TelnoVik.LIT.KELite.Core.Tasks.ErrorPresentations;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.ReportsSender.Jobs;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;
using Xunit;

namespace Tests.ReportsSender
{
    /// <summary>The window that asks the user what to do with a failed job.</summary>
    public class JobProcessDecisionFormTests
    {
        /// <summary>
        /// xUnit builds the class for each test, so the display and the program folders are set up
        /// before every one.
        /// </summary>
        public JobProcessDecisionFormTests()
        {
            TestDisplay.Ensure();
            ProgramHome.Ensure();
        }

        [Fact]
        public void EscapeClosesTheWindowWithoutRunningTheFailedJobAgain()
        {
            var job = new FailedJob();
            var attempts = new JobExecutionAttemptsCounter();
            attempts.Log(job);
            using (var form = new EscapedJobProcessDecisionForm(job, attempts))
            {
                form.Show();
                form.PressEscape();

                Assert.False(form.Visible);
                Assert.Equal(JobProcessDecision.Undefined, form.JobProcessDecision);
            }
        }

        private sealed class EscapedJobProcessDecisionForm : JobProcessDecisionForm
        {
            /// <summary>
            /// The exception given is the failure the window presents for the job.
            /// </summary>
            public EscapedJobProcessDecisionForm(IJob job, JobExecutionAttemptsCounter attempts)
                : base(job, attempts, new JobErrorPresentationFactory(), new ReportsSenderSettingsProvider(), new InvalidOperationException("Сервер не ответил"), true, true, true, new Browser())
            {
            }

            /// <summary>
            /// ProcessDialogKey is protected, so the subclass exposes it to send Escape without a
            /// real keystroke.
            /// </summary>
            public void PressEscape() => ProcessDialogKey(Keys.Escape);
        }

        private sealed class FailedJob : IJob, IJobContinuationCapability
        {
            /// <summary>
            /// Every capability answers yes, so the window could offer every choice and Escape must
            /// still pick none.
            /// </summary>
            public JobState State => JobState.FailedUserDecision;
            public string Hint => "Отправка отчета";
            public bool IsAutomatic => false;
            public string Text() => "Отправка отчета";
            public bool CanExecute() => true;
            public bool CanSkip() => true;
            public bool CanCancel() => true;
            public bool IsFinished() => false;
            public IJobContinuationCapability GetJobContinuationCapability() => this;
            public bool CanRepeatExecution(IJob job) => true;
        }
    }
}

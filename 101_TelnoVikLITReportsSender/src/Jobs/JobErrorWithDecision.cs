/*
 * Bundles a failed job, its exception and the decision taken about it, and turns them into display
 * text. The error presentation is built once from the exception when the object is made.
 * GetErrorText reads that presentation's message, GetDecisionText reads the enum value's
 * description, and GetToolTipText joins the two.
 */
#region

using System;
using System.Text;

using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Tasks;
using TelnoVik.LIT.KELite.Core.Tasks.ErrorPresentations;
using TelnoVik.LIT.KELite.Tools.EnumDescription;

#endregion

namespace TelnoVik.LIT.ReportsSender.Jobs
{
    public class JobErrorWithDecision : IJobErrorWithDecision, IToolTipProvider
    {
        public JobErrorWithDecision([NotNull] IJob job, [NotNull] Exception exception, JobProcessDecision jobProcessDecision, [NotNull] IJobErrorPresentationFactory jobErrorPresentationFactory)
        {
            if (job == null)
                throw new ArgumentNullException("job");
            if (exception == null)
                throw new ArgumentNullException("exception");
            if (jobErrorPresentationFactory == null)
                throw new ArgumentNullException("jobErrorPresentationFactory");
            Job = job;
            Exception = exception;
            // Built here rather than on demand, so the factory is called once per instance and no
            // reference to it is kept.
            JobErrorPresentation = jobErrorPresentationFactory.Create(exception);
            this.jobProcessDecision = jobProcessDecision;
        }

        public IJob Job { get; private set; }
        public Exception Exception { get; private set; }
        public IJobErrorPresentation JobErrorPresentation { get; private set; }

        public string GetErrorText()
        {
            return JobErrorPresentation.ErrorMessage;
        }

        public string GetDecisionText()
        {
            return EnumDescriptor.GetEnumDescription(jobProcessDecision);
        }

        public string GetToolTipText()
        {
            // The result is the error text, an empty line, then the decision text, each ending in
            // a line break.
            StringBuilder toolTipText = new StringBuilder();
            toolTipText.AppendLine(GetErrorText());
            toolTipText.AppendLine();
            toolTipText.AppendLine(GetDecisionText());
            return toolTipText.ToString();
        }

        private readonly JobProcessDecision jobProcessDecision;
    }
}

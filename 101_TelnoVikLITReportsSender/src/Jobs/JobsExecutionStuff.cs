/*
 * Pairs a job execution controller with the background worker form shown for that job.
 */
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Tasks;

namespace TelnoVik.LIT.ReportsSender.Jobs
{
    public struct JobsExecutionStuff
    {
        public IJobExecutionController JobController { get; set; }
        public JobBackgroundWorkerForm JobForm { get; set; }
    }
}

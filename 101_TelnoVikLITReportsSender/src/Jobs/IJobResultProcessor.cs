/*
 * Processes a job together with its result; job is NotNull, result may be null.
 */
using TelnoVik.LIT.KELite.Core.Tasks;

namespace TelnoVik.LIT.ReportsSender.Jobs
{
    public interface IJobResultProcessor
    {
        void Process([NotNull] IJob job, [CanBeNull] object result);
    }
}

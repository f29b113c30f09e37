/*
 * Counts consecutive Log calls for an equal job: a repeat adds one and any other job restarts at
 * 1, so A, A, B gives 1, 2, 1; Clear resets to 0.
 */
#region

using System;

using TelnoVik.LIT.KELite.Core.Tasks;

#endregion

namespace TelnoVik.LIT.ReportsSender.Jobs
{
    internal class JobExecutionAttemptsCounter
    {
        [CanBeNull] private IJob job;
        public int AttemptsCount { get; private set; }


        public void Log(IJob jobNew)
        {
            if (job != null && job.Equals(jobNew))
                ++AttemptsCount;
            else
            {
                job = jobNew;
                AttemptsCount = 1;
            }
        }

        public void Clear()
        {
            job = null;
            AttemptsCount = 0;
        }
    }
}

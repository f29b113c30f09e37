// TelnoVik.LIT.KELite.Core.Service.Notification.Events.Job: what the queue tells the windows about a job on the bus.
using System;
using TelnoVik.LIT.KELite.Core.Tasks;

namespace TelnoVik.LIT.KELite.Core.Service.Notification.Events.Job
{
    /// <summary>The job's state or log changed.</summary>
    public class JobChangedEvent
    {
        public JobChangedEvent(IJob job)
        {
            Job = job ?? throw new ArgumentNullException(nameof(job));
        }

        public IJob Job { get; }
    }
}

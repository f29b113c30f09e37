// TelnoVik.LIT.KELite.Core.Service.Manager: the jobs the queue kept in the database and did not finish before the program
// closed; the program queues them again when it starts.
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.NH;

namespace TelnoVik.LIT.KELite.Core.Service.Manager
{
    public interface IJobManager
    {
        /// <summary>The kept jobs that are not done with, the earliest first; one cut off while it ran waits to run again.</summary>
        IList<Job> GetJobs();
    }

    public class JobManager : IJobManager
    {
        private readonly ISessionContainerFactory sessionContainerFactory;

        public JobManager(ISessionContainerFactory sessionContainerFactory)
        {
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
        }

        public IList<Job> GetJobs()
        {
            using (var sessionContainer = sessionContainerFactory.GetSessionCommitedContainer())
            {
                var nHibernateService = sessionContainer.Get<INHibernateService>();
                var jobs = nHibernateService.GetAll<Job>().Where(job => !job.IsFinished()).OrderBy(job => job.CreateTime).ToList();
                foreach (var cutOff in jobs.Where(job => job.State == JobState.Executing || job.State == JobState.Processing))
                {
                    cutOff.State = JobState.Unexecuted;
                    cutOff.WriteLog("Прервано закрытием программы");
                    nHibernateService.SaveOrUpdate(cutOff);
                }
                return jobs;
            }
        }
    }
}

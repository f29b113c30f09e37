// TelnoVik.LIT.KELite.Core.Jobs: the queue of jobs. A job that works on a docflow is written to the database when it is
// queued and each time its state changes, its log with it; the windows hear of each change on the bus.
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.Service.Notification.Events.Job;
using TelnoVik.LIT.KELite.Core.Tasks;

namespace TelnoVik.LIT.KELite.Core.Jobs
{
    /// <summary>
    /// Keeps the ordered list of jobs and the job the worker runs, both guarded by one lock; saves,
    /// log lines and notifications happen outside that lock. JobBackgroundWorker takes jobs through
    /// TakeNextJob, reports each state through ChangeState and frees the slot with
    /// ReleaseActiveJob, while the windows add, cancel and clear jobs. Only persistent Job
    /// instances are saved, and a failed save is logged and thrown on. JobsChanged gets a copy of
    /// the list after adds and removals; state changes go out on the bus instead.
    /// </summary>
    public class JobQueueManager : IJobQueueManager
    {
        private static readonly ILog log = LogManager.GetLogger("Core");
        private readonly ISessionContainerFactory sessionContainerFactory;
        private readonly INotificationBus notificationBus;
        private readonly object sync = new object();
        private readonly List<IJob> jobs = new List<IJob>();
        /// <summary>
        /// Set by TakeNextJob and cleared by ReleaseActiveJob; while it is set, CancelJobs and
        /// RemoveFinishedJobs leave that job in the list.
        /// </summary>
        private IJob activeJob;

        public JobQueueManager(ISessionContainerFactory sessionContainerFactory, INotificationBus notificationBus)
        {
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
            this.notificationBus = notificationBus ?? throw new ArgumentNullException(nameof(notificationBus));
        }

        public event Action<IList<IJob>> JobsChanged = jobs => { };

        public IJob ActiveJob
        {
            get
            {
                lock (sync)
                    return activeJob;
            }
        }

        public int ActiveJobIndex
        {
            get
            {
                lock (sync)
                    return activeJob == null ? -1 : jobs.IndexOf(activeJob);
            }
        }

        public int JobsCount
        {
            get
            {
                lock (sync)
                    return jobs.Count;
            }
        }

        public bool HaveNotFinishedJobs => HaveMatchingJob(job => !job.IsFinished());

        public bool HaveMatchingJob(Func<IJob, bool> condition)
        {
            if (condition == null) throw new ArgumentNullException(nameof(condition));
            lock (sync)
                return jobs.Any(condition);
        }

        public IList<IJob> GetJobs()
        {
            // A copy, so callers can enumerate it while other threads change the queue.
            lock (sync)
                return jobs.ToList();
        }

        public void AddJobs(IEnumerable<IJob> jobsToAdd)
        {
            if (jobsToAdd == null) throw new ArgumentNullException(nameof(jobsToAdd));
            var added = new List<IJob>();
            foreach (var job in jobsToAdd)
            {
                if (job == null) throw new ArgumentException("Задание не задано", nameof(jobsToAdd));
                lock (sync)
                {
                    // Contains uses Equals, so a Job of the same type and Id that is already
                    // queued is skipped without error.
                    if (jobs.Contains(job))
                        continue;
                    jobs.Add(job);
                }
                added.Add(job);
            }
            if (added.Count == 0)
                return;
            // Only Job instances get the log line, and Save writes only the persistent ones.
            foreach (var job in added.OfType<Job>())
            {
                job.WriteLog("Добавлено в очередь");
                Save(job);
            }
            RaiseJobsChanged();
        }

        public void CancelJobs(IList<IJob> jobsToCancel, bool cancelledByUser)
        {
            if (jobsToCancel == null) throw new ArgumentNullException(nameof(jobsToCancel));
            var cancelled = new List<IJob>();
            lock (sync)
                foreach (var job in jobsToCancel.Where(job => job != null && !ReferenceEquals(job, activeJob)))
                    if (jobs.Remove(job))
                        cancelled.Add(job);
            if (cancelled.Count == 0)
                return;
            // A finished job keeps its state; an unfinished one becomes ExecutedFailed, and that
            // state is logged and saved.
            foreach (var job in cancelled.OfType<Job>().Where(job => !job.IsFinished()))
                ChangeState(job, JobState.ExecutedFailed, cancelledByUser ? "Отменено пользователем" : "Отменено");
            RaiseJobsChanged();
        }

        public void RemoveFinishedJobs()
        {
            int removed;
            lock (sync)
                removed = jobs.RemoveAll(job => job.IsFinished() && !ReferenceEquals(job, activeJob));
            if (removed > 0)
                RaiseJobsChanged();
        }

        /// <summary>Makes the first unfinished job of the queue the active one; null when there is none.</summary>
        internal IJob TakeNextJob(ICollection<IJob> passed)
        {
            // Example: with A ExecutedOK, B FailedUserCorrections already passed, and C
            // Unexecuted, the result is C. With nothing left, activeJob becomes null.
            // passed.Contains uses that collection's own equality.
            lock (sync)
                return activeJob = jobs.FirstOrDefault(job => !job.IsFinished() && !passed.Contains(job));
        }

        internal JobIndexCount GetIndexCount(IJob job)
        {
            lock (sync)
                return new JobIndexCount(jobs.IndexOf(job), jobs.Count);
        }

        internal void ReleaseActiveJob()
        {
            lock (sync)
                activeJob = null;
        }

        /// <summary>Sets the job's state, writes the line to its log, keeps it in the database and tells the windows.</summary>
        internal void ChangeState(IJob job, JobState state, string logLine)
        {
            // Only a Job carries a state and a log; any other job is only announced on the bus.
            if (job is Job persisted)
            {
                persisted.State = state;
                if (!string.IsNullOrEmpty(logLine))
                    persisted.WriteLog(logLine);
                Save(persisted);
            }
            // Reached only when the save did not throw, so a listener reads the state as saved.
            notificationBus.Notify(new JobChangedEvent(job));
        }

        private void Save(Job job)
        {
            if (!job.IsPersistent)
                return;
            try
            {
                using (var sessionContainer = sessionContainerFactory.GetSessionCommitedContainer())
                    sessionContainer.Get<INHibernateService>().SaveOrUpdate(job);
            }
            catch (Exception exception)
            {
                log.Error("Не удалось сохранить задание " + job.Text(), exception);
                // Rethrown after logging: inside RunJob's try this becomes the job's failure, and
                // elsewhere it reaches the caller.
                throw;
            }
        }

        /// <summary>
        /// The copy is made under the lock, and the handlers run outside it on the thread that
        /// changed the queue.
        /// </summary>
        private void RaiseJobsChanged() => JobsChanged(GetJobs());
    }
}

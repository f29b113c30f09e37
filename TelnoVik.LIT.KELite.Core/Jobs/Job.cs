// TelnoVik.LIT.KELite.Core.Jobs: the jobs of the program's queue, their states and logs. A job that works on a docflow
// is kept in the database (table Jobs, one table for every kind, the class name in JobType) until it is done with, so
// that the queue comes back after the program starts again.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using NHibernate;
using NHibernate.Mapping.ByCode;
using NHibernate.Mapping.ByCode.Conformist;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Tasks;

namespace TelnoVik.LIT.KELite.Core.Jobs
{
    public enum JobState
    {
        /// <summary>Waits in the queue.</summary>
        Unexecuted,
        /// <summary>Runs: does its work with the service.</summary>
        Executing,
        /// <summary>Runs: writes what it got into the docflow.</summary>
        Processing,
        ExecutedOK,
        /// <summary>Failed, and was given up (cancelled).</summary>
        ExecutedFailed,
        /// <summary>Failed, and the work stopped: it waits for the user to put things right and start it again.</summary>
        FailedUserCorrections,
        /// <summary>Failed, and waits for the decision on what to do with it.</summary>
        FailedUserDecision,
        /// <summary>Failed, and the queue went on without it.</summary>
        Skipped
    }

    /// <summary>A job that works on one docflow of the database.</summary>
    public interface IDCJob : IJob
    {
        Guid DCId { get; }
    }

    /// <summary>What a job may use while it runs: the program's services, and whether the work is being stopped.</summary>
    public interface IJobExecutionContext
    {
        T Get<T>();
        bool CancellationPending { get; }

        /// <summary>The job got what it asked the service for and now writes it into the docflow.</summary>
        void BeginProcessing();

        /// <summary>Writes the line to the job's log (kept with the job) and tells the windows.</summary>
        void WriteLog(string text);
    }

    /// <summary>
    /// A job of the queue. What it did is written to its log (one time-stamped line a step); the worker sets its
    /// state. Two jobs are the same job when their ids are.
    /// </summary>
    public abstract class Job : IJob
    {
        protected Job()
        {
            Id = Guid.NewGuid();
            CreateTime = DateTime.UtcNow;
            State = JobState.Unexecuted;
        }

        protected Job(IAccount account, bool isAutomatic) : this()
        {
            Account = (Account)account;
            IsAutomatic = isAutomatic;
        }

        public virtual Guid Id { get; protected set; }
        /// <summary>The account the job works for; null for a job of no account.</summary>
        public virtual Account Account { get; protected set; }
        public virtual JobState State { get; protected internal set; }
        public virtual bool IsAutomatic { get; protected set; }
        public virtual DateTime CreateTime { get; protected set; }
        /// <summary>The log's lines, as kept in the database.</summary>
        public virtual string LogText { get; protected set; }

        /// <summary>The failure of the last run; null when it did not fail.</summary>
        public virtual Exception LastError { get; protected internal set; }

        /// <summary>Whether the queue keeps the job in the database until it is done with.</summary>
        public virtual bool IsPersistent => false;

        public abstract string Text();

        public virtual string Hint => Text();

        public virtual bool CanExecute() => !IsFinished();

        public virtual bool CanSkip() => true;

        public virtual bool CanCancel() => State != JobState.Executing && State != JobState.Processing;

        public virtual bool IsFinished() => State == JobState.ExecutedOK || State == JobState.ExecutedFailed || State == JobState.Skipped;

        public virtual IJobContinuationCapability GetJobContinuationCapability() => RepeatableFailures.Instance;

        /// <summary>The log's lines, the earliest first.</summary>
        public virtual IList<string> GetLog() =>
            string.IsNullOrEmpty(LogText) ? new List<string>() : LogText.Split(new[] {Environment.NewLine}, StringSplitOptions.None).ToList();

        public virtual void WriteLog(string text)
        {
            var line = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + " " + text;
            LogText = string.IsNullOrEmpty(LogText) ? line : LogText + Environment.NewLine + line;
        }

        /// <summary>Does the job's work; what it returns (the docflow, the list of docflows) goes to the windows.</summary>
        public virtual object Execute(IJobExecutionContext context)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));
            return ExecuteInternal(context);
        }

        protected abstract object ExecuteInternal(IJobExecutionContext context);

        /// <summary>A task of a service, asked for again each second while it is executing, ten times at most.</summary>
        protected static T Poll<T>(T task, Func<T, bool> isExecuting, Func<T, T> askAgain)
        {
            for (var attempt = 0; isExecuting(task) && attempt < 10; attempt++)
            {
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(1));
                task = askAgain(task);
            }
            return task;
        }

        public override bool Equals(object obj) => obj is Job other && other.GetType() == GetType() && other.Id == Id;

        public override int GetHashCode() => Id.GetHashCode();

        public override string ToString() => Text();

        /// <summary>A failure of the network or of the service's availability is worth a retry as it is; another is not.</summary>
        private class RepeatableFailures : IJobContinuationCapability
        {
            public static readonly RepeatableFailures Instance = new RepeatableFailures();

            public bool CanRepeatExecution(IJob job)
            {
                var error = (job as Job)?.LastError;
                for (var exception = error; exception != null; exception = exception.InnerException)
                    if (exception is WebException || exception is IOException || exception is TimeoutException)
                        return true;
                return false;
            }
        }
    }

    /// <summary>A job on a docflow of the database; the queue keeps it in the database until it is done with.</summary>
    public abstract class PersistedDCJob : Job, IDCJob
    {
        protected PersistedDCJob()
        {
        }

        protected PersistedDCJob(IDC dc, bool isAutomatic) : base(dc?.Account ?? throw new ArgumentNullException(nameof(dc)), isAutomatic)
        {
            DCId = dc.Id;
        }

        public virtual Guid DCId { get; protected set; }

        public override bool IsPersistent => true;
    }

    /// <summary>Jobs: one table for every kind, the class name in JobType; a kind maps itself with a SubclassMapping.</summary>
    public class JobMapping : ClassMapping<Job>
    {
        public JobMapping()
        {
            Table("Jobs");
            Abstract(true);
            Id(x => x.Id, m => m.Generator(Generators.Assigned));
            Discriminator(m =>
                {
                    m.Column("JobType");
                    m.Length(128);
                    m.NotNullable(true);
                });
            ManyToOne(x => x.Account, m =>
                {
                    m.Column("AccountId");
                    m.Lazy(LazyRelation.NoLazy);
                });
            Property(x => x.State, m => m.NotNullable(true));
            Property(x => x.IsAutomatic, m => m.NotNullable(true));
            Property(x => x.CreateTime, m => m.NotNullable(true));
            Property(x => x.LogText, m => m.Type(NHibernateUtil.StringClob));
        }
    }

    public class PersistedDCJobMapping : SubclassMapping<PersistedDCJob>
    {
        public PersistedDCJobMapping()
        {
            Abstract(true);
            DiscriminatorValue(nameof(PersistedDCJob));
            Property(x => x.DCId);
        }
    }
}

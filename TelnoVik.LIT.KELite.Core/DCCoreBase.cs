// TelnoVik.LIT.KELite.Core: the jobs a kind of docflow gives the queue: sending its docflows, checking them, asking for
// their printed forms and their check results, and receiving what the service has for the accounts. What is the same for
// every kind is here; the core of a kind says how its docflows are sent and how what comes back is written into them.
using System;
using System.Collections.Generic;
using System.Linq;
using Kontur.KELite.Api.Client.V1.Docflows.POCOs;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Docflows.Models;
using TelnoVik.LIT.KELite.Core.Docflows.Receiving.Jobs.DocflowsList;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.Transport;
using TelnoVik.LIT.KELite.Core.Tasks;
using TelnoVik.LIT.KELite.Tools.EnumDescription;
using NHibernate.Mapping.ByCode.Conformist;
using KE.API.FSprinterV3.TransportObjects;

namespace TelnoVik.LIT.KELite.Core
{
    /// <summary>
    /// The core of a kind of docflow. Each job it makes is queued (but not run: the caller starts the work), except the
    /// requests of a period, which are handed back.
    /// </summary>
    public abstract class DCCoreBase : IDCCore
    {
        protected DCCoreBase(IJobQueueManager jobQueueManager)
        {
            JobQueueManager = jobQueueManager ?? throw new ArgumentNullException(nameof(jobQueueManager));
        }

        protected IJobQueueManager JobQueueManager { get; }

        public abstract DCType DCType { get; }

        public abstract bool CanSend(IDC dc, bool ignoreCheckErrors);

        public Job[] CreateSendJobs(IDC[] dcs, bool ignoreCheckErrors) =>
            Queue((dcs ?? throw new ArgumentNullException(nameof(dcs))).Where(dc => CanSend(dc, ignoreCheckErrors)).Select(dc => new SendDCJob(dc, ignoreCheckErrors)));

        public Job[] CreateCheckJobs(IDC[] dcs) => Queue((dcs ?? throw new ArgumentNullException(nameof(dcs))).Select(NewCheckJob));

        public Job CreateCheckJob(IDC dc) => Queue(new[] {NewCheckJob(dc ?? throw new ArgumentNullException(nameof(dc)))}).FirstOrDefault();

        public IEnumerable<Job> CreateRequestPrintedFormJobs(IDC dc) => Queue(NewRequestPrintedFormJobs(dc ?? throw new ArgumentNullException(nameof(dc))));

        /// <summary>Asks the service for the docflows of the kind that changed since each account's package mark.</summary>
        public void RetrieveLog(IEnumerable<IAccount> accounts, bool isAutomatic)
        {
            if (accounts == null) throw new ArgumentNullException(nameof(accounts));
            var metricsEventId = Guid.NewGuid();
            Queue(accounts.Select(account => new RequestDocflowsListJob(account, Parameters(), isAutomatic, metricsEventId)));
        }

        public void RetrieveLog(IAccount account, bool isAutomatic) => RetrieveLog(new[] {account ?? throw new ArgumentNullException(nameof(account))}, isAutomatic);

        /// <summary>Asks the service for every docflow of the kind the account has had.</summary>
        public void RetrieveAllLog(IAccount account) =>
            Queue(new[] {new RequestDocflowsListForPeriodJob(account, Parameters(), EarliestDocflowTime, DateTime.Now, false, Guid.NewGuid())});

        /// <summary>The requests of the docflows of the period, one an account; they are not queued.</summary>
        public ICollection<IJob> RequestLogForPeriod(IAccount[] accounts, DateTime from, DateTime to)
        {
            if (accounts == null) throw new ArgumentNullException(nameof(accounts));
            var metricsEventId = Guid.NewGuid();
            return accounts.Select(account => (IJob)new RequestDocflowsListForPeriodJob(account, Parameters(), from, to, false, metricsEventId)).ToList();
        }

        public void RetrieveCheckResults(IAccount[] accounts) =>
            Queue((accounts ?? throw new ArgumentNullException(nameof(accounts))).SelectMany(NewRetrieveCheckResultsJobs));

        /// <summary>Sends the docflow through the account's transport and writes into it what the service answered (its status moves).</summary>
        protected internal abstract void Send(DC dc, IKETransport transport, bool ignoreCheckErrors);

        /// <summary>The docflow of the database the service's docflow is; null when there is none yet.</summary>
        protected internal abstract DC FindReceivedDC(INHibernateService nHibernateService, KELiteDocflow docflow);

        /// <summary>
        /// Writes the service's docflow into the docflow of the database (the one there is, or a new one of the account):
        /// the documents of the transactions it has not got, with the status they bring. readContent gives a document's
        /// content as it is to be kept. Null when the docflow is not one the kind keeps.
        /// </summary>
        protected internal abstract DC ReceiveDocflow(INHibernateService nHibernateService, KELiteDocflow docflow, IAccount account, Func<DocumentDTO, byte[]> readContent);

        /// <summary>The job that checks the docflow; null when docflows of the kind are not checked.</summary>
        protected abstract Job NewCheckJob(IDC dc);

        /// <summary>The jobs that ask for the docflow's printed forms; none when the kind has none.</summary>
        protected abstract IEnumerable<Job> NewRequestPrintedFormJobs(IDC dc);

        /// <summary>The jobs that ask for the results of the account's checks; none when the kind has no checks.</summary>
        protected abstract IEnumerable<Job> NewRetrieveCheckResultsJobs(IAccount account);

        /// <summary>The job that asks for the printed form of the document of a sent docflow; none while it is not sent, or once the form is downloaded.</summary>
        protected static IEnumerable<Job> PrintedFormJobs(IDC dc, IDocument document) =>
            !dc.SendTime.HasValue || document == null ||
            dc.GetDocuments().OfType<PrintedFormDocument>().Any(form => form.ParentDocument?.Id == document.Id && form.Status == PrintFormStatus.Received)
                ? new Job[0]
                : new Job[] {new RequestPrintedFormJob(dc, document)};

        /// <summary>The first day the service keeps docflows of.</summary>
        protected static readonly DateTime EarliestDocflowTime = new DateTime(2000, 1, 1);

        private IEnumerable<RequestDocflowsListJobParameters> Parameters() => new[] {new RequestDocflowsListJobParameters(DCType)};

        private T[] Queue<T>(IEnumerable<T> jobs) where T : Job
        {
            var queued = jobs.Where(job => job != null).ToArray();
            JobQueueManager.AddJobs(queued);
            return queued;
        }
    }

    /// <summary>
    /// The jobs of a kind's core as its callers ask for them on IDCCore: the core of a kind that gives the queue jobs
    /// derives from DCCoreBase, the others make none.
    /// </summary>
    public static class DCCoreJobs
    {
        public static Job[] CreateSendJobs(this IDCCore core, IDC[] dcs, bool ignoreCheckErrors) => JobsOf(core).CreateSendJobs(dcs, ignoreCheckErrors);

        public static Job[] CreateCheckJobs(this IDCCore core, IDC[] dcs) => JobsOf(core).CreateCheckJobs(dcs);

        public static Job CreateCheckJob(this IDCCore core, IDC dc) => JobsOf(core).CreateCheckJob(dc);

        public static IEnumerable<Job> CreateRequestPrintedFormJobs(this IDCCore core, IDC dc) => JobsOf(core).CreateRequestPrintedFormJobs(dc);

        public static void RetrieveLog(this IDCCore core, IEnumerable<IAccount> accounts, bool isAutomatic) => JobsOf(core).RetrieveLog(accounts, isAutomatic);

        public static void RetrieveLog(this IDCCore core, IAccount account, bool isAutomatic) => JobsOf(core).RetrieveLog(account, isAutomatic);

        public static void RetrieveAllLog(this IDCCore core, IAccount account) => JobsOf(core).RetrieveAllLog(account);

        public static ICollection<IJob> RequestLogForPeriod(this IDCCore core, IAccount[] accounts, DateTime from, DateTime to) =>
            JobsOf(core).RequestLogForPeriod(accounts, from, to);

        public static void RetrieveCheckResults(this IDCCore core, IAccount[] accounts) => JobsOf(core).RetrieveCheckResults(accounts);

        private static DCCoreBase JobsOf(IDCCore core) =>
            (core ?? throw new ArgumentNullException(nameof(core))) as DCCoreBase
            ?? throw new InvalidOperationException($"Документообороты вида \"{core.DCType.GetEnumDescription()}\" не отправляются и не получаются через очередь заданий");
    }

    /// <summary>Sends one docflow; its result is the docflow as it is after sending.</summary>
    public class SendDCJob : PersistedDCJob
    {
        protected SendDCJob()
        {
        }

        public SendDCJob(IDC dc, bool ignoreCheckErrors) : base(dc, false)
        {
            DCType = dc.DCType;
            IgnoreCheckErrors = ignoreCheckErrors;
            Description = dc.ToString();
        }

        public virtual DCType DCType { get; protected set; }
        public virtual bool IgnoreCheckErrors { get; protected set; }
        public virtual string Description { get; protected set; }

        public override string Text() => $"Отправка документооборота \"{DCType.GetEnumDescription()}\" пользователя \"{Account?.Title}\"";

        protected override object ExecuteInternal(IJobExecutionContext context)
        {
            var core = context.Get<IDCCore[]>().OfType<DCCoreBase>().FirstOrDefault(dcCore => dcCore.DCType == DCType)
                       ?? throw new InvalidOperationException("Нет ядра документооборота " + DCType.GetEnumDescription());
            var transport = context.Get<IKETransportFactory>().CreateFor(Account);
            using (var sessionContainer = context.Get<Service.Container.ISessionContainerFactory>().GetSessionCommitedContainer(false))
            {
                var nHibernateService = sessionContainer.Get<INHibernateService>();
                var dc = nHibernateService.Get<DC>(DCId) ?? throw new InvalidOperationException($"Документооборот {Description} не найден в базе данных");
                if (!core.CanSend(dc, IgnoreCheckErrors))
                    throw new InvalidOperationException($"Документооборот {Description} не может быть отправлен в его состоянии");
                core.Send(dc, transport, IgnoreCheckErrors);
                context.BeginProcessing();
                nHibernateService.SaveOrUpdate(dc);
                context.WriteLog("Отправлено");
                return dc;
            }
        }
    }

    /// <summary>
    /// Asks the print service for the printed form of a document of a sent docflow, and keeps the form beside the document
    /// with its status as the service answers (made and downloaded, still being made, or failed); its result is that status.
    /// </summary>
    public class RequestPrintedFormJob : Job, IDCJob
    {
        public RequestPrintedFormJob(IDC dc, IDocument document) : base((dc ?? throw new ArgumentNullException(nameof(dc))).Account, false)
        {
            DCId = dc.Id;
            DocumentId = (document ?? throw new ArgumentNullException(nameof(document))).Id;
            FileName = document.FileName;
        }

        public Guid DCId { get; }
        public Guid DocumentId { get; }
        public string FileName { get; }

        public override string Text() => $"Получение печатной формы документа \"{FileName}\" пользователя \"{Account?.Title}\"";

        protected override object ExecuteInternal(IJobExecutionContext context)
        {
            var printService = context.Get<IKETransportFactory>().CreateFor(Account).PrintService;
            using (var sessionContainer = context.Get<Service.Container.ISessionContainerFactory>().GetSessionCommitedContainer(false))
            {
                var nHibernateService = sessionContainer.Get<INHibernateService>();
                var dc = nHibernateService.Get<DC>(DCId) ?? throw new InvalidOperationException($"Документооборот {DCId} не найден в базе данных");
                var document = dc.Documents.FirstOrDefault(found => found.Id == DocumentId) ?? throw new InvalidOperationException($"Документ {FileName} не найден в документообороте");
                var printedForm = dc.Documents.OfType<PrintedFormDocument>().FirstOrDefault(form => form.ParentDocument?.Id == DocumentId);
                if (printedForm == null)
                    dc.AddDocument(printedForm = new PrintedFormDocument {ParentDocument = document, FileName = System.IO.Path.ChangeExtension(document.FileName, ".pdf")});
                var fuf = InputContent.FromBytes(document.GetContent());
                fuf.FileName = document.FileName;
                var task = Poll(printService.CreateTask(new PrintRequest {SenderApp = "KELite", ResultType = ResultType.Pdf, Fuf = fuf}),
                                asked => asked.Status == PrintStatus.Executing, asked => printService.GetTask(asked.TaskId));
                context.BeginProcessing();
                if (task.Status == PrintStatus.Success)
                    using (var client = new System.Net.WebClient {Proxy = System.Net.WebRequest.DefaultWebProxy})
                        printedForm.Receive(client.DownloadData(task.ResultUri));
                else
                    printedForm.Status = task.Status == PrintStatus.Executing ? PrintFormStatus.Pending : PrintFormStatus.PendingErrorUnknown;
                nHibernateService.SaveOrUpdate(dc);
                context.WriteLog(task.ErrorInfo?.ToString() ?? "Печатная форма: " + printedForm.Status);
                return printedForm.Status;
            }
        }
    }

    public class SendDCJobMapping : SubclassMapping<SendDCJob>
    {
        public SendDCJobMapping()
        {
            DiscriminatorValue(nameof(SendDCJob));
            Property(x => x.DCType);
            Property(x => x.IgnoreCheckErrors);
            Property(x => x.Description);
        }
    }
}

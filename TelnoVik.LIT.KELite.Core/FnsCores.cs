// TelnoVik.LIT.KELite.Core: tax reports and submissions of documents made from their files, for the organization of
// the accounts the file names, addressed to the inspection it names; the reports of the earlier order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TelnoVik.Formats;
using TelnoVik.Formats.Fns;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.AccountSelectors;
using TelnoVik.LIT.KELite.Core.Data.AccountSelectors.Exceptions;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Base;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Submission;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Submission.Documents;
using TelnoVik.LIT.KELite.Core.Data.MNSReport;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Service;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.Formats;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Tools;
using KE.API.ExternDocflowServiceV2;
using KE.API.ExternDocflowServiceV2.DocflowDescriptions;
using CheckDocument = KE.API.ExternDocflowServiceV2.TransportObjects.CheckDocument;
using CheckLog = KE.API.ExternDocflowServiceV2.TransportObjects.CheckLog;
using CheckPatchOption = KE.API.ExternDocflowServiceV2.TransportObjects.CheckPatchOption;
using CheckProtocol = KE.API.ExternDocflowServiceV2.TransportObjects.CheckProtocol;
using CheckTask = KE.API.ExternDocflowServiceV2.TransportObjects.CheckTask;
using CheckWarrantOption = KE.API.ExternDocflowServiceV2.TransportObjects.CheckWarrantOption;
using CertificateInfo = KE.API.ExternDocflowServiceV2.TransportObjects.CertificateInfo;
using TelnoVik.LIT.KELite.Tools.EnumDescription;
using TelnoVik.LIT.KELite.Tools.Formats.Data;
using KE.API.TransportObjects;
using KE.API.TransportObjects.Constants.Ion534;
using KE.API.TransportObjects.Constants.Report534;
using Kontur.KELite.Api.Client.V1.Docflows.POCOs;
using TelnoVik.LIT.KELite.Core.Docflows.Models;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Service.Transport;

namespace TelnoVik.LIT.KELite.Core
{
    /// <summary>
    /// What the cores of the tax service's docflows share: the session, the bus, the reader of their files, and the
    /// operator's check by the checker of their kind (its job waits for the results; none are asked for apart).
    /// </summary>
    public abstract class FnsCoreBase : DCCoreBase
    {
        /// <summary>
        /// Every core of the tax service's docflows opens its own sessions through this factory,
        /// announces new docflows on the bus, and reads the documents' files with the reader; the
        /// constructor refuses a null for any of them.
        /// </summary>
        protected readonly ISessionContainerFactory sessionContainerFactory;
        protected readonly INotificationBus notificationBus;
        protected readonly FormatsReader formatsReader;

        protected FnsCoreBase(ISessionContainerFactory sessionContainerFactory, INotificationBus notificationBus, FormatsReader formatsReader, IJobQueueManager jobQueueManager)
            : base(jobQueueManager)
        {
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
            this.notificationBus = notificationBus ?? throw new ArgumentNullException(nameof(notificationBus));
            this.formatsReader = formatsReader ?? throw new ArgumentNullException(nameof(formatsReader));
        }

        /// <summary>A docflow not sent yet is checked (again) by the operator.</summary>
        protected override Job NewCheckJob(IDC dc) => dc.SendTime.HasValue ? null : new CheckDCJob(dc);

        /// <summary>
        /// No job is made to fetch check results apart: CheckDCJob polls the check it starts until
        /// the result comes or the polling stops, so this gives an empty list for every account.
        /// </summary>
        protected override IEnumerable<Job> NewRetrieveCheckResultsJobs(IAccount account) => new Job[0];

        /// <summary>The docflow's kind in the docflows API.</summary>
        protected abstract string DocflowTypeUrn { get; }

        /// <summary>The operator's checker of the kind.</summary>
        protected internal abstract IExternDocflowApiV2Checker CheckerOf(IKETransport transport);

        /// <summary>The type of the docflow's own document in the docflows API.</summary>
        protected abstract string DocumentTypeOf(Document document);

        /// <summary>The inspection the docflow goes to, and the one it is for.</summary>
        protected abstract string[] RecipientsOf(DC dc);

        /// <summary>Starts the operator's check of the docflow's own documents.</summary>
        protected internal CheckTask StartCheck(DC dc, IKETransport transport)
        {
            // The docflow must have an organization. The signing certificate is the organization's
            // own and, when it has none, the account's; with neither, the check does not start.
            var organization = dc.Organization ?? throw new InvalidOperationException($"У документооборота {dc} не задана организация");
            var certificate = organization.SignCertificate ?? transport.Account.Certificate
                              ?? throw new InvalidOperationException($"У организации {organization.Title} нет сертификата для подписи");
            // RecipientsOf gives the inspection the docflow goes to first and the one it is for
            // second, and the checker is given them in that order.
            var recipients = RecipientsOf(dc);
            // The account must be an IServerAccount, since its portal user id is read through that
            // cast. Only the docflow's own documents go to the check, typed by this core's
            // DocumentTypeOf, with the certificate's thumbprint and its serialized form.
            return CheckerOf(transport).StartCheck(((IServerAccount)transport.Account).PortalUserId, transport.GetAuo(organization.OrganizationId), ReportExchange.OwnDocuments(dc, DocumentTypeOf),
                                                   new CertificateInfo(certificate.GetX509Certificate().Thumbprint, certificate.Serialize()), CheckWarrantOption.Auto,
                                                   CheckPatchOption.None, recipients[0], recipients[1], DocflowTypeUrn);
        }
    }

    /// <summary>
    /// The operator's check of a docflow of the tax service: its own documents are checked by the checker of its kind,
    /// and each one's protocol is written into it (its status moves); a check still going on leaves it being checked.
    /// </summary>
    public class CheckDCJob : Job, IDCJob
    {
        /// <summary>
        /// The docflow is checked for null before its Account is read for the base constructor.
        /// </summary>
        public CheckDCJob(IDC dc) : base((dc ?? throw new ArgumentNullException(nameof(dc))).Account, false)
        {
            // The job keeps only the docflow's id, kind and text. ExecuteInternal loads the
            // docflow again by DCId in a session of its own when the job runs.
            DCId = dc.Id;
            DCType = dc.DCType;
            Description = dc.ToString();
        }

        public Guid DCId { get; }
        public DCType DCType { get; }
        public string Description { get; }

        /// <summary>
        /// The text shown for the job names the docflow's kind by its enum description and the
        /// account's title, or nothing when the account is null.
        /// </summary>
        public override string Text() => $"Проверка документооборота \"{DCType.GetEnumDescription()}\" пользователя \"{Account?.Title}\"";

        protected override object ExecuteInternal(IJobExecutionContext context)
        {
            // The core is chosen by the kind the job was made for, among the registered cores that
            // derive from FnsCoreBase. Without one the job fails before anything is sent or
            // loaded.
            var core = context.Get<IDCCore[]>().OfType<FnsCoreBase>().FirstOrDefault(dcCore => dcCore.DCType == DCType)
                       ?? throw new InvalidOperationException("Нет ядра документооборота " + DCType.GetEnumDescription());
            // The transport is made for the account the job belongs to, and both the check and the
            // polling go through it.
            var transport = context.Get<IKETransportFactory>().CreateFor(Account);
            using (var sessionContainer = context.Get<ISessionContainerFactory>().GetSessionCommitedContainer(false))
            {
                var nHibernateService = sessionContainer.Get<INHibernateService>();
                // The docflow is read from the database, not taken from the job, so the protocols
                // are added to the stored docflow as it is now.
                var dc = nHibernateService.Get<DC>(DCId) ?? throw new InvalidOperationException($"Документооборот {Description} не найден в базе данных");
                // Poll gets the started task, the condition that it is still executing, and how to
                // ask for its current state by its link. The last task it returns is the one used
                // below.
                var task = Poll(core.StartCheck(dc, transport), asked => asked.IsExecuting,
                                asked => core.CheckerOf(transport).GetCheckTaskByTaskLinkHref(asked.TaskLinkHref));
                // The task's state is validated before anything is written into the docflow, so a
                // task that fails validation leaves the docflow unchanged.
                task.ValidateState(true);
                context.BeginProcessing();
                // A check that is still executing after polling is recorded by a pending-results
                // document, and no protocols are added for it.
                if (task.IsExecuting)
                    dc.AddDocument(new CheckResultsPendingDocument());
                // A finished task with a null result or a null document list adds no protocols.
                // Each checked document gets one protocol built from its own list of protocols,
                // where a null list counts as empty.
                foreach (var checkedDocument in task.IsExecuting ? new List<CheckDocument>() : task.Result?.Documents ?? new List<CheckDocument>())
                    dc.AddDocument(ProtocolOf(dc.Documents.FirstOrDefault(document => document.Id == checkedDocument.Id), checkedDocument.Protocols ?? new List<CheckProtocol>()));
                // The docflow is saved with the documents just added, and is also the job's
                // result.
                nHibernateService.SaveOrUpdate(dc);
                context.WriteLog("Проверено");
                return dc;
            }
        }

        /// <summary>The operator's protocol of the document (of the warrant, of an attachment, or of the main one), with the check's messages as its text.</summary>
        private static Document ProtocolOf(Document document, IList<CheckProtocol> protocols)
        {
            // Errors outrank warnings across all the document's protocols. For example, protocols
            // with (Errors 0, Warnings 2) and (Errors 0, Warnings 0) give Warning, one with Errors
            // 1 gives Error, and an empty list gives Ok.
            var result = protocols.Any(protocol => protocol.Errors > 0) ? KELiteCheckResult.Error
                         : protocols.Any(protocol => protocol.Warnings > 0) ? KELiteCheckResult.Warning
                         : KELiteCheckResult.Ok;
            // The protocol's kind follows the checked document: a warrant's protocol, an
            // attachment's protocol, or the main document's protocol for anything else, null
            // included.
            Document protocolDocument = document is WarrantDocument ? new WarrantProviderProtocolDocument {CheckResult = result}
                                        : document is ReportAttachmentDocument ? new ReportAttachmentProviderProtocol {CheckResult = result}
                                        : (Document)new ProviderProtocol {CheckResult = result};
            protocolDocument.ParentDocument = document;
            protocolDocument.FileName = "Протокол проверки.txt";
            protocolDocument.ContentType = ContentType.TextUtf8;
            // Each log of each protocol becomes a line "Level: Message", joined by the platform's
            // newline; with no logs at all the text is the one line of the result's enum name,
            // such as "Ok". A null log list counts as empty.
            protocolDocument.Content = System.Text.Encoding.UTF8.GetBytes(string.Join(Environment.NewLine,
                protocols.SelectMany(protocol => protocol.Logs ?? new List<CheckLog>()).Select(log => log.Level + ": " + log.Message).DefaultIfEmpty(result.ToString())));
            return protocolDocument;
        }
    }

    public class FnsCore : FnsCoreBase, IFnsCore
    {
        public FnsCore(ISessionContainerFactory sessionContainerFactory, INotificationBus notificationBus, FormatsReader formatsReader, IJobQueueManager jobQueueManager)
            : base(sessionContainerFactory, notificationBus, formatsReader, jobQueueManager)
        {
        }

        public override DCType DCType => DCType.Fns;

        /// <summary>
        /// Only a report not sent yet can go. It is ready or ready-but-invalid, or, when check
        /// errors are ignored, of an invalid format too: &amp;&amp; binds tighter than ||, so
        /// InvalidFormat alone with ignoreCheckErrors false gives false.
        /// </summary>
        public override bool CanSend(IDC dc, bool ignoreCheckErrors) =>
            dc is IFns534ReportDC report && !report.SendTime.HasValue &&
            (report.Fns534Status == Fns534ReportDCStatus.ReadyToSend || report.Fns534Status == Fns534ReportDCStatus.ReadyButInvalid ||
             ignoreCheckErrors && report.Fns534Status == Fns534ReportDCStatus.InvalidFormat);

        public void CreateDCFromFile(FnsDCCreationParams parameters, out IFns534ReportDC dc)
        {
            if (parameters == null) throw new ArgumentNullException(nameof(parameters));
            // The caller's variable is set to null at once. Reading, format errors, a submission
            // file, or an ambiguous organization therefore throw with dc still null, while only
            // the not-found warning comes after dc is set.
            dc = null;
            // File errors such as a missing file are not caught here and leave the method as they
            // are.
            var content = File.ReadAllBytes(parameters.MainFile.LocalFileFullPath);
            // A damaged file or one of another format is turned by Read into an
            // AddDocumentErrorException that names the kind expected here.
            var document = FnsFiles.Read(formatsReader, content, "отчетом в ФНС");
            // A submission passes the format reader too, so it is refused here, and the submission
            // core refuses reports in the same way.
            if (formatsReader.IsSubmission(document))
                throw new AddDocumentErrorException("Файл не является отчетом в ФНС.", "Это представление документов: добавьте его как представление.");

            // The report keeps the bytes exactly as read; its content type is Standard for an .xml
            // file and Text otherwise.
            var report = new Report {FileName = parameters.MainFile.FileName, Content = content, ContentType = FnsFiles.ContentTypeOf(parameters.MainFile)};
            FnsFiles.Describe(report, document);
            var created = new Fns534ReportDC();
            created.AddDocument(report);
            // Each attachment's file is read in full now and becomes a child of the report.
            foreach (var attachment in parameters.Attachments)
                created.AddDocument(FnsFiles.AttachmentOf<ReportAttachmentDocument>(attachment, report));

            // The inspection is looked up by the report's receiver code (the interregional
            // inspection when named), and the organization by INN and KPP, in the same session in
            // which the docflow is saved. An ambiguous organization throws from here before the
            // docflow is saved.
            var organization = FnsSubjects.SaveNew(sessionContainerFactory, created, nHibernateService =>
                {
                    created.Inspection = FnsSubjects.FindOrAddInspection(nHibernateService, report.IdPol);
                    return FnsSubjects.FindOrganization(nHibernateService, report.Inn, report.Kpp);
                });
            // The docflow is handed out and announced before the warning below is thrown, so a
            // caller catching it still holds the saved docflow.
            dc = created;
            notificationBus.Notify(new DCCreatedEvent(created));
            if (organization == null)
                throw FnsSubjects.OrganizationNotFound(DCType, report.Inn, report.Kpp);
        }

        public void ReassignDCOrganization(IFns534ReportDC dc)
        {
            if (dc == null) throw new ArgumentNullException(nameof(dc));
            // Only the passed docflow's Id is used: the stored copy is loaded, given the
            // organization, and saved, while the object passed in is not changed by this code.
            using (var sessionContainer = sessionContainerFactory.GetSessionCommitedContainer())
            {
                var nHibernateService = sessionContainer.Get<INHibernateService>();
                var stored = nHibernateService.Get<Fns534ReportDC>(dc.Id) ?? throw new ArgumentException($"Документооборот {dc.Id} не найден в базе данных", nameof(dc));
                var report = stored.GetReport();
                // When the report's INN and KPP still match no enabled account's organization, the
                // same warning as at creation is thrown and nothing is saved.
                var organization = FnsSubjects.FindOrganization(nHibernateService, report.Inn, report.Kpp) ??
                                   throw FnsSubjects.OrganizationNotFound(DCType, report.Inn, report.Kpp);
                // Assign adds the kept warrant only when the docflow has none yet, so reassigning
                // again does not add a second one.
                FnsSubjects.Assign(nHibernateService, stored, organization);
                nHibernateService.SaveOrUpdate(stored);
            }
        }

        /// <summary>Sends the report with its attachments and warrant to the inspection it names.</summary>
        protected internal override void Send(DC dc, IKETransport transport, bool ignoreCheckErrors)
        {
            var fnsDC = (Fns534ReportDC)dc;
            var report = fnsDC.GetReport();
            // The description comes from the report as its file states it: the receiver code as
            // recipient, KodNo as the final recipient, and the reporting period and INN.
            ReportExchange.Send(dc, transport, transport.DocflowsApi.Fns534ReportServiceApi, ExternDocFlowEnum.FnsReport534, Report534TransactionTypes.Report,
                                DocumentTypeOf,
                                new Fns534ReportDocflowDescription
                                    {
                                        Gfv = report.Gfv, PeriodBegin = report.PeriodOtchStart, PeriodEnd = report.PeriodOtchFinish, Recipient = report.IdPol,
                                        FinalRecipient = report.KodNo, PayerInn = report.Inn
                                    });
            fnsDC.UpdateStatus();
        }

        protected override string DocflowTypeUrn => DocflowTypes.Fns534Report;

        protected internal override IExternDocflowApiV2Checker CheckerOf(IKETransport transport) =>
#pragma warning disable 618 // 096 marks the reports' checker as not used by its own code yet
            transport.DocflowsApi.Fns534ReportDocflowChecker;
#pragma warning restore 618

        /// <summary>
        /// Only the report itself and a warrant have types of their own; every other document of
        /// the docflow is sent and checked as an attachment.
        /// </summary>
        protected override string DocumentTypeOf(Document document) =>
            document is Report ? DocumentTypes.Fns534Report.Report : document is WarrantDocument ? DocumentTypes.Fns534Report.Warrant : DocumentTypes.Fns534Report.Attachment;

        /// <summary>
        /// The recipient (IdPol) comes first and KodNo second, the order StartCheck passes them to
        /// the checker in.
        /// </summary>
        protected override string[] RecipientsOf(DC dc) => new[] {((Fns534ReportDC)dc).GetReport().IdPol, ((Fns534ReportDC)dc).GetReport().KodNo};

        /// <summary>
        /// A received docflow is matched to a stored report docflow by the docflows API's id.
        /// </summary>
        protected internal override DC FindReceivedDC(INHibernateService nHibernateService, KELiteDocflow docflow) => nHibernateService.Get<Fns534ReportDC>(docflow.Id);

        /// <summary>The operator's and the inspection's answers; the report of a docflow sent from elsewhere is described from its file.</summary>
        protected internal override DC ReceiveDocflow(INHibernateService nHibernateService, KELiteDocflow docflow, IAccount account, Func<DocumentDTO, byte[]> readContent)
        {
            // A docflow not stored yet is made as received for the account; when NewReceived gives
            // null the docflow is not received at all.
            var dc = (Fns534ReportDC)FindReceivedDC(nHibernateService, docflow) ?? ReportExchange.NewReceived<Fns534ReportDC>(nHibernateService, docflow, account);
            if (dc == null)
                return null;
            // Reports and attachments are recognized by their types of either API version; every
            // other type goes to FnsExchange.DocumentOf, which gives null for types the docflows
            // keep none of.
            ReportExchange.Receive(dc, docflow, readContent, (transaction, received, first) =>
                received.Type == DocumentTypes.Fns534Report.Report || received.Type == Report534DocumentTypes.Report ? new Report()
                : received.Type == DocumentTypes.Fns534Report.Attachment || received.Type == Report534DocumentTypes.ReportAttachment ? new ReportAttachmentDocument()
                : FnsExchange.DocumentOf(received));
            var report = dc.FindDocument<Report>();
            // Only a report with content and no KND yet is described from its file, and a report
            // whose file cannot be read makes Read throw here.
            if (report != null && report.Knd == null && report.HasContent())
                FnsFiles.Describe(report, FnsFiles.Read(formatsReader, report.GetContent(), "отчетом в ФНС"));
            return dc;
        }

        /// <summary>
        /// The printed form is asked for the docflow's first report; the docflow may have none, and
        /// then null is passed on.
        /// </summary>
        protected override IEnumerable<Job> NewRequestPrintedFormJobs(IDC dc) => PrintedFormJobs(dc, dc.GetDocuments().OfType<Report>().FirstOrDefault());
    }

    public class Fns534SubmissionDCCore : FnsCoreBase, IFns534SubmissionDCCore
    {
        public Fns534SubmissionDCCore(ISessionContainerFactory sessionContainerFactory, INotificationBus notificationBus, FormatsReader formatsReader,
                                      IJobQueueManager jobQueueManager)
            : base(sessionContainerFactory, notificationBus, formatsReader, jobQueueManager)
        {
        }

        public override DCType DCType => DCType.Fns534Submission;

        /// <summary>
        /// Only an unsent submission whose check ended Ok or with warnings can go; one whose check
        /// found errors goes only when check errors are ignored.
        /// </summary>
        public override bool CanSend(IDC dc, bool ignoreCheckErrors) =>
            dc is IFns534SubmissionDC submission && !submission.SendTime.HasValue &&
            (submission.Status == Fns534SubmissionDCStatus.CheckDone_Ok || submission.Status == Fns534SubmissionDCStatus.CheckDone_Warning ||
             ignoreCheckErrors && submission.Status == Fns534SubmissionDCStatus.CheckDone_Error);

        /// <summary>A file that is no submission, or whose organization is not found, comes back as the result's exception.</summary>
        public DCCreationResult<IFns534SubmissionDC> CreateDCFromFile(Fns534SubmissionDCCreationParams parameters)
        {
            if (parameters == null) throw new ArgumentNullException(nameof(parameters));
            // These are declared outside the try, so their values are used after it once reading
            // succeeded.
            FnsDocument document;
            byte[] content;
            // Only AddDocumentException is turned into a result. File errors of the main file
            // leave the method as exceptions.
            try
            {
                content = File.ReadAllBytes(parameters.MainFile.LocalFileFullPath);
                document = FnsFiles.Read(formatsReader, content, "представлением документов в ФНС");
                if (!formatsReader.IsSubmission(document))
                    throw new AddDocumentErrorException("Файл не является представлением документов в ФНС.", "Это отчет: добавьте его как отчет в ФНС.");
            }
            catch (AddDocumentException exception)
            {
                // A refused file gives a result with no docflow; nothing is saved and no event is
                // sent.
                return new DCCreationResult<IFns534SubmissionDC>(null, exception);
            }

            // The inventory's fields come from its file: IfnsCode is the receiver code (the
            // interregional inspection when named), KodNo falls back to the inspection's code, and
            // a missing reporting period gives DateTime.MinValue for both ends.
            var submissionDocument = new Fns534SubmissionDocument
                {
                    FileName = parameters.MainFile.FileName,
                    Content = content,
                    ContentType = FnsFiles.ContentTypeOf(parameters.MainFile),
                    FormName = document.ShortFormName ?? document.FormName,
                    Inn = document.TaxPayer?.Inn,
                    Kpp = document.TaxPayer?.Kpp,
                    TaxPayerFullName = document.TaxPayer?.FullName,
                    Knd = document.Knd,
                    Gfv = document.Gfv,
                    IfnsCode = FnsFiles.ReceiverCode(document),
                    KodNo = document.KodNo ?? document.IfnsCode,
                    PrizVidDoc = document.PrizVidDoc,
                    ReportingPeriodStart = document.ReportingPeriod?.Begin ?? DateTime.MinValue,
                    ReportingPeriodFinish = document.ReportingPeriod?.End ?? DateTime.MinValue
                };
            var created = new Fns534SubmissionDC();
            created.AddDocument(submissionDocument);
            // Each attachment is read in full now and becomes a child of the inventory.
            foreach (var attachment in parameters.Attachments)
                created.AddDocument(FnsFiles.AttachmentOf<Fns534SubmissionAttachmentDocument>(attachment, submissionDocument));

            // As for reports, the inspection is found or added and the organization is found in
            // the session the docflow is saved in; an ambiguous organization throws from here.
            var organization = FnsSubjects.SaveNew(sessionContainerFactory, created, nHibernateService =>
                {
                    created.Inspection = FnsSubjects.FindOrAddInspection(nHibernateService, submissionDocument.IfnsCode);
                    return FnsSubjects.FindOrganization(nHibernateService, submissionDocument.Inn, submissionDocument.Kpp);
                });
            // Unlike FnsCore, the organization not found is returned as the result's exception
            // instead of being thrown, with the docflow already saved and announced.
            notificationBus.Notify(new DCCreatedEvent(created));
            return new DCCreationResult<IFns534SubmissionDC>(
                created, organization == null ? FnsSubjects.OrganizationNotFound(DCType, submissionDocument.Inn, submissionDocument.Kpp) : null);
        }

        /// <summary>Sends the inventory with the documents it lists.</summary>
        protected internal override void Send(DC dc, IKETransport transport, bool ignoreCheckErrors)
        {
            var submissionDC = (Fns534SubmissionDC)dc;
            // A submission can't be sent without its inventory, whose fields make up the
            // description.
            var inventory = submissionDC.FindDocument<Fns534SubmissionDocument>() ?? throw new InvalidOperationException($"В документообороте {dc.Id} нет описи");
            // The transaction type is given as a literal URN, and the description takes the file
            // name and period from the inventory.
            ReportExchange.Send(dc, transport, transport.DocflowsApi.Fns534SubmissionServiceApi, ExternDocFlowEnum.Fns534Submission, "urn:transaction:fns534-submission",
                                DocumentTypeOf,
                                new Fns534SubmissionDocflowDescription
                                    {
                                        Gfv = inventory.Gfv, Recipient = inventory.IfnsCode, FinalRecipient = inventory.KodNo, PeriodBegin = inventory.ReportingPeriodStart,
                                        PeriodEnd = inventory.ReportingPeriodFinish, Filename = inventory.FileName
                                    });
            submissionDC.UpdateStatus();
        }

        protected override string DocflowTypeUrn => DocflowTypes.Fns534Submission;

        protected internal override IExternDocflowApiV2Checker CheckerOf(IKETransport transport) => transport.DocflowsApi.Fns534SubmissionDocflowChecker;

        /// <summary>The kind's URNs, named as 096 names those of the other kinds.</summary>
        protected override string DocumentTypeOf(Document document) =>
            document is Fns534SubmissionDocument ? "urn:document:fns534-submission"
            : document is WarrantDocument ? "urn:document:fns534-submission-warrant"
            : "urn:document:fns534-submission-attachment";

        /// <summary>
        /// Without an inventory both recipients are null; they are still passed to the check in
        /// this order.
        /// </summary>
        protected override string[] RecipientsOf(DC dc)
        {
            var inventory = dc.FindDocument<Fns534SubmissionDocument>();
            return new[] {inventory?.IfnsCode, inventory?.KodNo};
        }

        /// <summary>
        /// A received docflow is matched to a stored submission docflow by the docflows API's id.
        /// </summary>
        protected internal override DC FindReceivedDC(INHibernateService nHibernateService, KELiteDocflow docflow) => nHibernateService.Get<Fns534SubmissionDC>(docflow.Id);

        /// <summary>The operator's and the inspection's answers; a submission sent from elsewhere gets none of its own documents.</summary>
        protected internal override DC ReceiveDocflow(INHibernateService nHibernateService, KELiteDocflow docflow, IAccount account, Func<DocumentDTO, byte[]> readContent)
        {
            // A docflow not stored yet is made as received; a null from NewReceived means nothing
            // is received.
            var dc = (Fns534SubmissionDC)FindReceivedDC(nHibernateService, docflow) ?? ReportExchange.NewReceived<Fns534SubmissionDC>(nHibernateService, docflow, account);
            if (dc == null)
                return null;
            // Only FnsExchange's types are kept, so the inventory and its attachments, which it
            // gives null for, are not added.
            ReportExchange.Receive(dc, docflow, readContent, (transaction, received, first) => FnsExchange.DocumentOf(received));
            return dc;
        }

        protected override IEnumerable<Job> NewRequestPrintedFormJobs(IDC dc) => PrintedFormJobs(dc, dc.GetDocuments().OfType<Fns534SubmissionDocument>().FirstOrDefault());
    }

    public class OldFnsCore : IOldFnsCore
    {
        /// <summary>
        /// The earlier order's reports are only read, so the core needs no bus, reader or job
        /// queue.
        /// </summary>
        private readonly ISessionContainerFactory sessionContainerFactory;

        public OldFnsCore(ISessionContainerFactory sessionContainerFactory)
        {
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
        }

        public MNSReportDC FindDC(Guid dcId)
        {
            // A docflow of another kind with the id becomes null through the cast with as. Loaded
            // is called while the session is still open.
            using (var sessionContainer = sessionContainerFactory.GetSessionContainer())
                return (MNSReportDC)(sessionContainer.Get<INHibernateService>().Get<DC>(dcId) as MNSReportDC).Loaded();
        }
    }

    /// <summary>The documents the operator and the inspection send in the docflows of the 534 order, by their types (of either version of the docflows API).</summary>
    internal static class FnsExchange
    {
        /// <summary>The document the received one is; null for one the docflows keep none of.</summary>
        public static Document DocumentOf(DocumentDTO received)
        {
            // The receipts and acceptance results share one mapping for the report and submission
            // types. Processing results, 2-NDFL protocols and registries, and errors are known
            // only by the report types, and a warrant by four types.
            switch (received.Type)
            {
            case Report534DocumentTypes.DateConfirmation:
            case Ion534DocumentTypes.DateConfirmation:
                return new DateConfirmationDocument();
            case Report534DocumentTypes.Receipt:
            case Ion534DocumentTypes.Receipt:
                return new DeliveryNotificationDocument();
            case Report534DocumentTypes.AcceptanceResultPositive:
            case Ion534DocumentTypes.AcceptanceResultPositive:
                return new AcceptanceResultPositiveDocument();
            case Report534DocumentTypes.AcceptanceResultNegative:
            case Ion534DocumentTypes.AcceptanceResultNegative:
                return new AcceptanceResultNegativeDocument();
            case Report534DocumentTypes.ProcessingResultOK:
                return new ProcessingResultPositiveDocument();
            case Report534DocumentTypes.ProcessingResultPrecise:
                return new ProcessingResultNegativeDocument();
            case Report534DocumentTypes.AcceptanceResult2NdflProtocol:
                return new AcceptanceResult2NdflProtocolDocument();
            case Report534DocumentTypes.AcceptanceResult2NdflRegistry:
                return new AcceptanceResult2NdflRegistryDocument();
            case Report534DocumentTypes.Error:
                return new ErrorMessageDocument();
            case Report534DocumentTypes.ErrorNotification:
                return new ErrorNotificationDocument();
            case Report534DocumentTypes.Warrant:
            case Ion534DocumentTypes.Warrant:
            case DocumentTypes.Fns534Report.Warrant:
            case DocumentTypes.Fns534Ion.Warrant:
                return new WarrantDocument();
            // Any other type, the docflows' own documents among them, is not kept by this mapping.
            default:
                return null;
            }
        }
    }

    /// <summary>Reading the files of the tax service's docflows.</summary>
    internal static class FnsFiles
    {
        /// <summary>The file read as a tax document; a file of another kind or damaged is refused with the error adding handles.</summary>
        public static FnsDocument Read(FormatsReader formatsReader, byte[] content, string expectedKind)
        {
            // Only DocumentFormatException is turned into the error adding handles. Its message
            // becomes the details and it stays the inner exception; other exceptions pass through
            // unchanged.
            try
            {
                return formatsReader.ReadFnsDocument(content, new KELiteInputProperties());
            }
            catch (DocumentFormatException exception)
            {
                // expectedKind ends the sentence, so the caller passes it in the form that fits
                // after the verb.
                throw new AddDocumentErrorException("Файл не является " + expectedKind + ".", exception.Message, exception);
            }
        }

        /// <summary>The report's values as its file states them.</summary>
        public static void Describe(Report report, FnsDocument document)
        {
            // The short form name is used when the file has one, and otherwise the full one.
            report.FormName = document.ShortFormName ?? document.FormName;
            report.Knd = document.Knd;
            report.Gfv = document.Gfv;
            report.Inn = document.TaxPayer?.Inn;
            report.Kpp = document.TaxPayer?.Kpp;
            // For a taxpayer without a full name the name falls back to Fio.
            report.FullName = document.TaxPayer?.FullName ?? document.TaxPayer?.Fio;
            // For example, a file with MriCode empty and IfnsCode set is addressed to that
            // inspection; with MriCode set, to the MRI.
            report.IdPol = ReceiverCode(document);
            // KodNo falls back to the inspection's code when the file gives none.
            report.KodNo = document.KodNo ?? document.IfnsCode;
            report.PrizVidDoc = document.PrizVidDoc;
            // A file with no reporting period gives DateTime.MinValue for both its start and its
            // end.
            report.PeriodOtchStart = document.ReportingPeriod?.Begin ?? DateTime.MinValue;
            report.PeriodOtchFinish = document.ReportingPeriod?.End ?? DateTime.MinValue;
        }

        /// <summary>The inspection the file is addressed to: the interregional one when the file names it, else the inspection itself.</summary>
        public static string ReceiverCode(IFnsDocument document) => string.IsNullOrEmpty(document.MriCode) ? document.IfnsCode : document.MriCode;

        /// <summary>An attachment of the main document, with the file's content.</summary>
        public static TDocument AttachmentOf<TDocument>(IFileDocumentProxy attachment, Document mainDocument) where TDocument : Document, new() =>
            new TDocument
                {
                    // The file is read in full when the document is made, and file errors leave
                    // the call unchanged.
                    FileName = attachment.FileName,
                    Content = File.ReadAllBytes(attachment.LocalFileFullPath),
                    ContentType = ContentTypeOf(attachment),
                    ParentDocument = mainDocument
                };

        /// <summary>A file in the standard format (XML), or text.</summary>
        public static ContentType ContentTypeOf(IFileDocumentProxy file) =>
            string.Equals(Path.GetExtension(file.FileName), ".xml", StringComparison.OrdinalIgnoreCase) ? ContentType.Standard : ContentType.Text;
    }

    /// <summary>The organization of the accounts a tax document names, and the inspection it is addressed to.</summary>
    internal static class FnsSubjects
    {
        /// <summary>
        /// The organization with the INN and KPP of an enabled account; null when none has it. Several enabled accounts
        /// with it, or several such organizations of one account, can't be told apart.
        /// </summary>
        public static Organization FindOrganization(INHibernateService nHibernateService, string inn, string kpp)
        {
            // INN and KPP are compared as one InnKpp value.
            var innKpp = new InnKpp(inn, kpp);
            // Only organizations of an account that is not disabled are candidates.
            var found = nHibernateService.GetAll<Organization>()
                                         .Where(organization => organization.Account != null && !organization.Account.Disabled && organization.GetInnKpp().Equals(innKpp))
                                         .ToList();
            // The criterion describes the search in the ambiguity exceptions.
            var criterion = new InnKppCriterionDescription(innKpp);
            // Ambiguity across accounts is checked before ambiguity within one. For example,
            // matches in accounts A and B throw the account error, two matches in account A throw
            // the organization error naming A, one match is returned, and none gives null.
            if (found.Select(organization => organization.Account.Id).Distinct().Count() > 1)
                throw new AmbiguousAccountSelectionException(criterion);
            if (found.Count > 1)
                throw new AmbiguousOrganizationSelectionException(criterion, found[0].Account);
            // At most one organization is left here, so SingleOrDefault gives it or null.
            return found.SingleOrDefault();
        }

        /// <summary>
        /// Writes the docflow just made, for the organization the lookup finds in the session (with its warrant), read as its
        /// callers reach it after the session; returns the organization, null when none was found.
        /// </summary>
        public static Organization SaveNew(ISessionContainerFactory sessionContainerFactory, DC dc, Func<INHibernateService, Organization> findOrganization)
        {
            // The lookup runs in the session the docflow is saved in, so an inspection it adds and
            // the organization it finds belong to that session. An exception from the lookup
            // leaves the docflow unsaved.
            using (var sessionContainer = sessionContainerFactory.GetSessionCommitedContainer())
            {
                var nHibernateService = sessionContainer.Get<INHibernateService>();
                var organization = findOrganization(nHibernateService);
                // The docflow records the operator that the settings name as current at the time
                // it is made.
                dc.OperatorName = sessionContainer.Get<IOperatorsSettingsProvider>().Settings.CurrentOperator;
                Assign(nHibernateService, dc, organization);
                nHibernateService.SaveOrUpdate(dc);
                // Loaded is called while the session is still open.
                dc.Loaded();
                return organization;
            }
        }

        /// <summary>The tax inspection with the code, added when the database has none.</summary>
        public static Inspection FindOrAddInspection(INHibernateService nHibernateService, string inspectionCode)
        {
            // An empty or null code gives no inspection, and nothing is added.
            if (string.IsNullOrEmpty(inspectionCode))
                return null;
            // Only objects of exactly the Inspection type match; objects of a derived type with
            // the same code are passed over, and a new Inspection is added instead.
            var inspection = nHibernateService.GetAll<Inspection>().FirstOrDefault(found => found.GetType() == typeof(Inspection) && found.InspectionCode == inspectionCode);
            if (inspection != null)
                return inspection;
            // The new inspection is saved in the caller's session, so the docflow saved there can
            // refer to it.
            inspection = new Inspection {InspectionCode = inspectionCode};
            nHibernateService.SaveOrUpdate(inspection);
            return inspection;
        }

        /// <summary>Gives the docflow the organization, and the warrant the program keeps for it when its documents need one.</summary>
        public static void Assign(INHibernateService nHibernateService, DC dc, Organization organization)
        {
            // The organization is set even when it is null, so a docflow with no match is left
            // without one.
            dc.Organization = organization;
            // Nothing more happens for no organization, or when the docflow already has a warrant.
            if (organization == null || dc.FindDocument<WarrantDocument>() != null)
                return;
            // The warrant kept for the organization is added only when its flag says the
            // organization's documents need one; its content is taken as stored.
            var warrant = nHibernateService.GetAll<WarrantDBCacheItem>().FirstOrDefault(item => item.OrganizationId == organization.Id);
            if (warrant != null && warrant.NeedWarrantFlag)
                dc.AddDocument(new WarrantDocument {FileName = "Доверенность.xml", Content = warrant.WarrantContent, ContentType = ContentType.Standard});
        }

        /// <summary>
        /// The warning names the INN and KPP searched for and carries them as parameters: the key
        /// as a string and the InnKpp itself.
        /// </summary>
        public static AddDocumentWarningException OrganizationNotFound(DCType dcType, string inn, string kpp)
        {
            var innKpp = new InnKpp(inn, kpp);
            return new AddDocumentWarningException(
                dcType, AddDocumentWarningType.InvalidOrganization,
                "Организация с " + new InnKppCriterionDescription(innKpp).GetSearchConditionDescription() + " не найдена.",
                "Документ добавлен без организации. Добавьте организацию в меню \"Настройки/Пользователи и организации\", и документ будет отнесен к ней.",
                new Dictionary<AdditionExceptionParams, object> {{AdditionExceptionParams.OrganizationKey, innKpp.ToString()}, {AdditionExceptionParams.OrganizationInnKpp, innKpp}});
        }
    }
}

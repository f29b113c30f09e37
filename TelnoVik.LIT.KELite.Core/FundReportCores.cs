// TelnoVik.LIT.KELite.Core: the cores of the reports to the social fund (СФР), the social insurance fund (ФСС) and
// the statistics offices (Росстат): a report file, read with the formats' readers on the program's classification,
// becomes the report's docflow for the organization it names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Kontur.FormsClassification.Core;
using TelnoVik.Formats;
using TelnoVik.Formats.Fss;
using TelnoVik.Formats.Sfr;
using TelnoVik.Formats.Stat;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.AccountSelectors;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fss;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.SfrReport;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.StatReport;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Data.Subjects.Sfr;
using TelnoVik.LIT.KELite.Core.Docflows.Models;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Service.Transport;
using KE.API.ExternDocflowServiceV2;
using KE.API.ExternDocflowServiceV2.DocflowDescriptions;
using KE.API.TransportObjects;
using KE.API.TransportObjects.Constants.StatReports;
using Kontur.KELite.Api.Client.V1.Docflows.POCOs;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.KELite.Core
{
    /// <summary>
    /// What the cores of the fund and statistics reports share: the session, the bus, the classification, the report's
    /// sending rule; their reports are checked by the service's operator when sent (the queue has no check of its
    /// own for them) and have no printed forms of their own.
    /// </summary>
    public abstract class ReportCoreBase : DCCoreBase
    {
        /// <summary>
        /// Used only by Create, which opens the container that the new docflow is built and saved
        /// in.
        /// </summary>
        private readonly ISessionContainerFactory sessionContainerFactory;
        /// <summary>
        /// Told of each docflow that Create makes, once the docflow has been read back.
        /// </summary>
        private readonly INotificationBus notificationBus;
        /// <summary>
        /// Reads a saved docflow back by its id, so that the event and the caller get the object it
        /// returns rather than the one built inside the closed container.
        /// </summary>
        private readonly IDCCommonCore dcCommonCore;
        /// <summary>
        /// Kept as a factory and called on every read of Classification, so each read may give a
        /// different provider.
        /// </summary>
        private readonly Func<IClassificationProvider> classificationProvider;

        /// <summary>
        /// Every dependency except jobQueueManager is checked for null here; jobQueueManager goes
        /// straight to the base constructor.
        /// </summary>
        protected ReportCoreBase(ISessionContainerFactory sessionContainerFactory, INotificationBus notificationBus, IDCCommonCore dcCommonCore,
                                 Func<IClassificationProvider> classificationProvider, IJobQueueManager jobQueueManager)
            : base(jobQueueManager)
        {
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
            this.notificationBus = notificationBus ?? throw new ArgumentNullException(nameof(notificationBus));
            this.dcCommonCore = dcCommonCore ?? throw new ArgumentNullException(nameof(dcCommonCore));
            this.classificationProvider = classificationProvider ?? throw new ArgumentNullException(nameof(classificationProvider));
        }

        /// <summary>A report not sent yet, not being checked, whose check found no errors unless they are ignored.</summary>
        public override bool CanSend(IDC dc, bool ignoreCheckErrors) =>
            dc != null && dc.DCType == DCType && !dc.SendTime.HasValue && dc.UIStatus != Data.DocumentCirculations.UIStatuses.CommonDCUIStatuses.CheckProcessing &&
            (ignoreCheckErrors || dc.UIStatus != Data.DocumentCirculations.UIStatuses.CommonDCUIStatuses.CheckedErrors);

        /// <summary>
        /// Each read calls the factory again, so the cores copy it once into a local and pass that
        /// same provider to both the reader and the forms lookup.
        /// </summary>
        protected IClassificationProvider Classification => classificationProvider();

        /// <summary>
        /// Null means no check job is queued for these docflows, as distinct from the empty
        /// sequences the next two overrides return.
        /// </summary>
        protected override Job NewCheckJob(IDC dc) => null;

        /// <summary>
        /// Nothing to request or poll for these kinds, so both overrides give empty sequences
        /// rather than null.
        /// </summary>
        protected override IEnumerable<Job> NewRequestPrintedFormJobs(IDC dc) => new Job[0];

        protected override IEnumerable<Job> NewRetrieveCheckResultsJobs(IAccount account) => new Job[0];

        /// <summary>Reads the report file; a file the reader refuses ends in an error of adding with the reader's words.</summary>
        protected static T Read<T>(IFileDocumentProxy file, Func<Stream, T> read, string kindName) where T : class
        {
            // Only DocumentFormatException is turned into an adding error; any other failure, such
            // as one from reading file.Data, passes through unchanged.
            try
            {
                // The whole file goes into memory, so the reader gets its own seekable stream. A
                // reader that returns null counts as a format error: a file the SFR factory parses
                // as some other kind of document becomes null through the `as` cast, and the
                // message then names the file and the SFR kind.
                using (var stream = new MemoryStream(file.Data.ReadAllBytes()))
                    return read(stream) ?? throw new DocumentFormatException($"Файл {file.FileName} не является {kindName}");
            }
            catch (DocumentFormatException exception)
            {
                // The reader's message stays the error text, the second argument adds a hint
                // naming the expected kind, and the original exception is kept as the inner one.
                throw new AddDocumentErrorException(exception.Message, $"Добавьте файл, подготовленный как {kindName}.", exception);
            }
        }

        /// <summary>Makes the docflow in a committed session container (the selector chooses the organization there), then tells the lists of it.</summary>
        protected IDC Create(Func<INHibernateService, ReportOrganizationSelector, DC> create)
        {
            // Only the id leaves the container; the docflow object itself is not used outside it.
            Guid dcId;
            // The docflow is read back only after this block ends, so that read does not share
            // this container's session.
            using (var sessionContainer = sessionContainerFactory.GetSessionCommitedContainer())
            {
                var nhibernateService = sessionContainer.Get<INHibernateService>();
                // The selector works on the same NHibernate service, so the organization it picks,
                // any office FindOrAddOffice adds and the docflow all belong to one session.
                var dc = create(nhibernateService, new ReportOrganizationSelector(nhibernateService));
                // Set after the callback returns, so callbacks need not set the operator name, and
                // any value they do set is overwritten.
                dc.OperatorName = sessionContainer.Get<IOperatorsSettingsProvider>().Settings.CurrentOperator;
                // Saved only after the operator name is set, so the name is part of the save.
                nhibernateService.SaveOrUpdate(dc);
                dcId = dc.Id;
            }
            // The result is the object dcCommonCore gives for the id, not the instance built
            // above; each core casts it to its own interface.
            var created = dcCommonCore.GetDC(dcId);
            // The event carries the same object that is returned to the caller.
            notificationBus.Notify(new DCCreatedEvent(created));
            return created;
        }

        /// <summary>The office of the code, kept as a new office when the program does not know it; null for no code.</summary>
        protected static T FindOrAddOffice<T>(INHibernateService nhibernateService, string code, Func<T, string> codeOf, Func<string, T> create) where T : Inspection
        {
            // No code gives no office and saves nothing; the docflow is then left without an
            // office, and Send passes a null office code.
            if (string.IsNullOrWhiteSpace(code))
                return null;
            // Loads every office of type T and compares codes in memory by exact string equality,
            // so the first match wins. A code " 123" with a leading space does not match "123",
            // and a new office is added for it.
            var office = nhibernateService.GetAll<T>().FirstOrDefault(known => codeOf(known) == code);
            if (office != null)
                return office;
            // The caller's factory builds the new office; both cores give it the code as both its
            // own code and its InspectionCode.
            office = create(code);
            nhibernateService.SaveOrUpdate(office);
            return office;
        }

        /// <summary>
        /// Reads the first entry with the key as a count of DateTime ticks in decimal. A missing
        /// key, a null value or non-numeric text gives null. "0" gives DateTime.MinValue, and a
        /// negative number or one above the largest tick count makes the DateTime constructor
        /// throw.
        /// </summary>
        protected static DateTime? Ticks(SfrDocument document, string name) =>
            long.TryParse(document.AdditionalProperties.FirstOrDefault(entry => entry.Key == name)?.Value, out var ticks) ? new DateTime(ticks) : (DateTime?)null;
    }

    /// <summary>The docflow an SFR report file made, with the report the reader read.</summary>
    public class SfrReportDCCreationResult
    {
        /// <summary>
        /// Both parts are required, so a caller always gets the parsed report together with its
        /// docflow.
        /// </summary>
        public SfrReportDCCreationResult(ISfrReportDC dc, SfrDocument report)
        {
            DC = dc ?? throw new ArgumentNullException(nameof(dc));
            Report = report ?? throw new ArgumentNullException(nameof(report));
        }

        public ISfrReportDC DC { get; }
        public SfrDocument Report { get; }
    }

    public interface ISfrCore : IDCCore
    {
        /// <summary>The docflow of the report file, for the organization of the report's INN and KPP.</summary>
        SfrReportDCCreationResult CreateDCFromFile(IFileDocumentProxy file);
    }

    /// <summary>
    /// Unlike the other two cores, this one takes a file object rather than a path, and it returns
    /// the parsed report along with the docflow.
    /// </summary>
    public class SfrCore : ReportCoreBase, ISfrCore
    {
        public SfrCore(ISessionContainerFactory sessionContainerFactory, INotificationBus notificationBus, IDCCommonCore dcCommonCore, Func<IClassificationProvider> classificationProvider,
                       IJobQueueManager jobQueueManager)
            : base(sessionContainerFactory, notificationBus, dcCommonCore, classificationProvider, jobQueueManager)
        {
        }

        /// <summary>
        /// CanSend compares against this value to reject docflows of other kinds.
        /// </summary>
        public override DCType DCType => DCType.Sfr;

        public SfrReportDCCreationResult CreateDCFromFile(IFileDocumentProxy file)
        {
            // This core checks its file argument for null; the other two pass their path to
            // FileDocumentProxy unchecked.
            if (file == null) throw new ArgumentNullException(nameof(file));
            // Taken once, so reading the file and looking up the form use the same provider.
            var classification = Classification;
            // The `as` cast turns any parsed document that is not an SfrDocument into null, which
            // Read reports as a file that is not an SFR report.
            var report = Read(file, stream => new DocumentsFactory(classification).Create(stream, mode: DocumentsFactoryMode.LocalFlashWithFallback) as SfrDocument, "отчетом в СФР");
            // Gives the first entry with the key; a missing key gives null, which flows unchanged
            // into the INN/KPP pair and the document fields.
            string Property(string name) => report.AdditionalProperties.FirstOrDefault(entry => entry.Key == name)?.Value;
            // The null-conditional reads below allow this entry to be null, in which case FormName
            // and Description stay null.
            var form = classification.Snapshot.Classification.Forms[report.Gfv];
            var dc = Create((nhibernateService, selector) =>
                {
                    // The next line dereferences the organization without a check, so this relies
                    // on the selector returning one.
                    var organization = selector.SelectByInnKpp(new InnKpp(Property("INN"), Property("KPP")));
                    // The office code comes from the organization's suitable PFR organization. If
                    // there is no such organization or it has no code, the docflow gets no office.
                    var sfrDC = new SfrReportDC {Organization = organization, SfrInspection = FindOrAddOffice(nhibernateService, organization.FindSuitablePfrOrganization()?.UpfrCode, office => office.UpfrCode,
                                                                                                               code => new SfrInspection {UpfrCode = code, InspectionCode = code})};
                    // The file's bytes are read a second time here, so Content holds the whole
                    // file apart from the stream the reader used.
                    sfrDC.AddDocument(new SfrReportDocument
                        {
                            FileName = file.FileName,
                            FormName = form?.ShortName,
                            Description = form?.Name,
                            Gfv = report.Gfv,
                            PfrRegistrationNumber = Property("RegNumber"),
                            CorrectionType = Property("CorrectionType"),
                            BeginPeriod = Ticks(report, "AccountingPeriodBegin"),
                            EndPeriod = Ticks(report, "AccountingPeriodEnd"),
                            Content = file.Data.ReadAllBytes()
                        });
                    return sfrDC;
                });
            // The object from Create is the one read back through dcCommonCore; the report is the
            // one parsed before the session opened.
            return new SfrReportDCCreationResult((ISfrReportDC)dc, report);
        }

        protected internal override void Send(DC dc, IKETransport transport, bool ignoreCheckErrors)
        {
            // Assumes the docflow is an SFR report docflow; ignoreCheckErrors is not used here,
            // since CanSend has already applied it.
            var sfr = (SfrReportDC)dc;
            // The report document supplies the registration number, form version, period and
            // correction type for the description.
            var report = sfr.GetReport();
            // The report document itself is sent with the report URN and every other document with
            // the attachment URN. The period dates are formatted as yyyy-MM-dd, and a missing date
            // stays null.
            ReportExchange.Send(dc, transport, transport.DocflowsApi.SfrReportServiceApi, ExternDocFlowEnum.SfrReport, "urn:transaction:sfr-report",
                                document => document is SfrReportDocument ? "urn:document:sfr-report" : "urn:document:sfr-report-attachment",
                                new SfrReportDocflowDescription(sfr.SfrInspection?.UpfrCode, report.PfrRegistrationNumber, dc.Organization.Inn, report.Gfv.ToString(),
                                                                report.BeginPeriod?.ToString("yyyy-MM-dd"), report.EndPeriod?.ToString("yyyy-MM-dd"), report.CorrectionType));
            // Set only after ReportExchange.Send returns, so a send that throws leaves the status
            // as it was.
            sfr.StatusEnum = SfrReportDCStatus.SubmitedByOperator;
        }

        /// <summary>
        /// Looks up by the received docflow's id, so a received docflow matches a local one only
        /// when both carry the same id.
        /// </summary>
        protected internal override DC FindReceivedDC(INHibernateService nHibernateService, KELiteDocflow docflow) => nHibernateService.Get<SfrReportDC>(docflow.Id);

        /// <summary>The fund's answers by their transaction: the first document is the answer, the others its attachments.</summary>
        protected internal override DC ReceiveDocflow(INHibernateService nHibernateService, KELiteDocflow docflow, IAccount account, Func<DocumentDTO, byte[]> readContent)
        {
            // An unknown docflow is made through NewReceived; if that gives null, nothing is
            // received and null is returned.
            var dc = (SfrReportDC)FindReceivedDC(nHibernateService, docflow) ?? ReportExchange.NewReceived<SfrReportDC>(nHibernateService, docflow, account);
            if (dc == null)
                return null;
            // The callback chooses the local document for each received document from the
            // transaction type, the received document and the first document made so far.
            ReportExchange.Receive(dc, docflow, readContent, (transaction, received, first) =>
                {
                    // Once a first document exists, every later document becomes its attachment,
                    // whatever its transaction type.
                    if (first != null)
                        return new SfrReportAttachmentDocument {ParentDocument = first};
                    // A null type is read as empty, which ends with none of the suffixes and so
                    // gives null.
                    var type = transaction.Type ?? "";
                    // Suffix tests are ordinal and case-sensitive. "urn:transaction:sfr-report",
                    // the type Send uses, ends with "report" and gives the initial report;
                    // "...-Report" would match nothing.
                    if (type.EndsWith("report", StringComparison.Ordinal))
                        return new SfrReportDocument {IsInitial = true};
                    if (type.EndsWith("acknowledgement", StringComparison.Ordinal))
                        return new SfrReportAcknowledgementDocument();
                    if (type.EndsWith("refinement-notice-receipt", StringComparison.Ordinal))
                        return new SfrReportProtocolRefinementNoticeReceiptDocument();
                    if (type.EndsWith("refinement-notice", StringComparison.Ordinal))
                        return new SfrReportProtocolRefinementNoticeDocument();
                    if (type.EndsWith("decline-notice", StringComparison.Ordinal))
                        return new SfrReportDeclineNoticeDocument();
                    if (type.EndsWith("impossible-delivery-notice", StringComparison.Ordinal))
                        return new SfrReportImpossibleDeliveryNoticeDocument();
                    // Any type not listed above gives null.
                    return type.EndsWith("protocol", StringComparison.Ordinal) ? new SfrReportProtocolCheckDocument() : null;
                });
            return dc;
        }

    }

    public interface IStatCore : IDCCore
    {
        /// <summary>The docflow of the report file, for the organization of the report's OKPO.</summary>
        IStatReportDC CreateDCFromFile(string filePath);
    }

    public class StatCore : ReportCoreBase, IStatCore
    {
        public StatCore(ISessionContainerFactory sessionContainerFactory, INotificationBus notificationBus, IDCCommonCore dcCommonCore, Func<IClassificationProvider> classificationProvider,
                       IJobQueueManager jobQueueManager)
            : base(sessionContainerFactory, notificationBus, dcCommonCore, classificationProvider, jobQueueManager)
        {
        }

        public override DCType DCType => DCType.Stat;

        public IStatReportDC CreateDCFromFile(string filePath)
        {
            // The path is not checked here; FileDocumentProxy receives it as given.
            var file = new FileDocumentProxy(filePath);
            var classification = Classification;
            // A null from the statistics factory becomes the format error that names the
            // statistics kind.
            var report = Read(file, stream => new StatDocumentFactory(classification).Create(stream), "отчетом в Росстат");
            return (IStatReportDC)Create((nhibernateService, selector) =>
                {
                    // The organization is chosen by the report's OKPO, within the same session as
                    // the docflow.
                    var organization = selector.SelectByOkpo(report.Okpo);
                    // The organization's StatInspection string is used as the TOGS code that the
                    // office is found or added by.
                    var dc = new StatReportDC {Organization = organization, StatInspection = FindOrAddOffice(nhibernateService, organization.StatInspection, office => office.TogsCode,
                                                                                                                    code => new StatInspection {TogsCode = code, InspectionCode = code})};
                    // Content again takes a second full read of the file's bytes.
                    dc.AddDocument(new StatReportDocument
                        {
                            FileName = file.FileName,
                            FormName = report.ShortFormName ?? report.Okud,
                            Description = report.FormName,
                            Gfv = report.Gfv,
                            PeriodCode = report.PeriodCode,
                            Okpo = report.Okpo,
                            Okud = report.Okud,
                            BeginPeriod = report.ReportingPeriod?.Begin,
                            EndPeriod = report.ReportingPeriod?.End,
                            PeriodDescription = report.PeriodDescription,
                            Content = file.Data.ReadAllBytes()
                        });
                    return dc;
                });
        }

        protected internal override void Send(DC dc, IKETransport transport, bool ignoreCheckErrors)
        {
            var stat = (StatReportDC)dc;
            var report = stat.GetReport();
            // Every document gets the same report document type, unlike SFR, which tells the
            // report apart from its attachments.
            ReportExchange.Send(dc, transport, transport.DocflowsApi.StatReportServiceApi, ExternDocFlowEnum.StatReport, StatReportsTransactionTypes.Report,
                                document => DocumentTypes.StatReport.Report,
                                new StatReportDocflowDescription
                                    {
                                        Gfv = report.Gfv, PeriodBegin = report.BeginPeriod ?? DateTime.MinValue, PeriodEnd = report.EndPeriod ?? DateTime.MinValue,
                                        PeriodCode = report.PeriodCode, Recipient = stat.StatInspection?.TogsCode, Okud = report.Okud
                                    });
            // Set only after a send that did not throw.
            stat.StatusEnum = StatReportDCStatus.Sent;
        }

        protected internal override DC FindReceivedDC(INHibernateService nHibernateService, KELiteDocflow docflow) => nHibernateService.Get<StatReportDC>(docflow.Id);

        /// <summary>The office's answers by their transaction (the date confirmation by its document's type).</summary>
        protected internal override DC ReceiveDocflow(INHibernateService nHibernateService, KELiteDocflow docflow, IAccount account, Func<DocumentDTO, byte[]> readContent)
        {
            var dc = (StatReportDC)FindReceivedDC(nHibernateService, docflow) ?? ReportExchange.NewReceived<StatReportDC>(nHibernateService, docflow, account);
            if (dc == null)
                return null;
            ReportExchange.Receive(dc, docflow, readContent, (transaction, received, first) =>
                {
                    // Checked before the transaction type and against both sets of constants, so a
                    // date confirmation is recognised in whatever transaction it arrives.
                    if (received.Type == StatReportsDocumentTypes.DateConfirmation || received.Type == DocumentTypes.StatReport.DateConfirmation)
                        return new StatReportDateConfirmationDocument();
                    switch (transaction.Type)
                    {
                    case StatReportsTransactionTypes.ReportReceipt:
                        return new StatReportDeliveryNotificationDocument();
                    case StatReportsTransactionTypes.ProtocolPositive:
                        return new StatReportProtocolPositiveDocument();
                    case StatReportsTransactionTypes.ProtocolNegative:
                        return new StatReportProtocolNegativeDocument();
                    case StatReportsTransactionTypes.ProtocolV2Positive:
                        return new StatReportProtocolV2PositiveDocument();
                    case StatReportsTransactionTypes.ProtocolV2Precise:
                        // The "precise" protocol transaction becomes the conditionally positive
                        // protocol document.
                        return new StatReportProtocolV2ConditionalPositiveDocument();
                    case StatReportsTransactionTypes.ProtocolV2Negative:
                        return new StatReportProtocolV2NegativeDocument();
                    case StatReportsTransactionTypes.ProtocolV2Reject:
                        return new StatReportProtocolV2RejectDocument();
                    default:
                        // Only a document that comes before any other, in a transaction ending
                        // with "report", becomes the initial report; anything else unlisted gives
                        // null.
                        return first == null && (transaction.Type ?? "").EndsWith("report", StringComparison.Ordinal) ? new StatReportDocument {IsInitial = true} : null;
                    }
                });
            return dc;
        }

    }

    public interface IFssCore : IDCCore
    {
        /// <summary>The docflow of the report file, for the organization of the report's INN and KPP.</summary>
        IFssDC CreateDCFromFile(string filePath);
    }

    public class FssCore : ReportCoreBase, IFssCore
    {
        public FssCore(ISessionContainerFactory sessionContainerFactory, INotificationBus notificationBus, IDCCommonCore dcCommonCore, Func<IClassificationProvider> classificationProvider,
                       IJobQueueManager jobQueueManager)
            : base(sessionContainerFactory, notificationBus, dcCommonCore, classificationProvider, jobQueueManager)
        {
        }

        public override DCType DCType => DCType.Fss;

        public IFssDC CreateDCFromFile(string filePath)
        {
            var file = new FileDocumentProxy(filePath);
            var classification = Classification;
            var report = Read(file, stream => new FssDocumentsFactory(classification).Create(stream), "отчетом в ФСС");
            return (IFssDC)Create((nhibernateService, selector) =>
                {
                    // The organization comes from the INN and KPP inside the report itself; FSS
                    // docflows get no office.
                    var dc = new FssDC {Organization = selector.SelectByInnKpp(new InnKpp(report.Inn, report.Kpp))};
                    // Unlike statistics, FormName has no fallback, so a report without a short
                    // name leaves it null.
                    dc.AddDocument(new FssReportDocument
                        {
                            FileName = file.FileName,
                            FormName = report.ShortFormName,
                            Description = report.FormName,
                            Gfv = report.Gfv,
                            RegNumber = report.RegNum,
                            SubordinateCode = report.KpsNum,
                            NumCorr = report.NumCorr,
                            PeriodDescription = report.PeriodDescription,
                            BeginPeriod = report.ReportingPeriod?.Begin,
                            EndPeriod = report.ReportingPeriod?.End,
                            Content = file.Data.ReadAllBytes()
                        });
                    return dc;
                });
        }

        protected internal override void Send(DC dc, IKETransport transport, bool ignoreCheckErrors)
        {
            var fss = (FssDC)dc;
            // The report is read null-conditionally, so a docflow without one sends a null form
            // version and registration number.
            ReportExchange.Send(dc, transport, transport.DocflowsApi.Fss4ReportServiceApi, ExternDocFlowEnum.Fss4Report, TransactionTypes.Fss.Report,
                                document => DocumentTypes.FssReport.Report, new Fss4ReportDocflowDescription(fss.Report?.Gfv.ToString(), fss.Report?.RegNumber));
            // Set only after a send that did not throw.
            fss.StatusEnum = FssDCStatus.Sent;
        }

        protected internal override DC FindReceivedDC(INHibernateService nHibernateService, KELiteDocflow docflow) => nHibernateService.Get<FssDC>(docflow.Id);

        /// <summary>The gateway's and the fund's answers by their transaction.</summary>
        protected internal override DC ReceiveDocflow(INHibernateService nHibernateService, KELiteDocflow docflow, IAccount account, Func<DocumentDTO, byte[]> readContent)
        {
            // Found by the docflow id or newly made; a null from NewReceived ends receiving with
            // null.
            var dc = (FssDC)FindReceivedDC(nHibernateService, docflow) ?? ReportExchange.NewReceived<FssDC>(nHibernateService, docflow, account);
            if (dc == null)
                return null;
            ReportExchange.Receive(dc, docflow, readContent, (transaction, received, first) =>
                {
                    switch (transaction.Type)
                    {
                    // Only the listed transaction types produce documents; the default branch
                    // below covers the initial report.
                    case TransactionTypes.Fss.ReportAcceptanceResult:
                        return new FssReportConfirmationDocument();
                    case TransactionTypes.Fss.ReportError:
                        return new FssErrorDocument();
                    // Both the positive and the "suppositive" processing results become the same
                    // receipt document.
                    case TransactionTypes.Fss.ReportProcessingResultPositive:
                    case TransactionTypes.Fss.ReportProcessingResultSuppositive:
                        return new FssReceiptDocument();
                    case TransactionTypes.Fss.ReportProcessingResultNegative:
                        return new FssErrorReceiptDocument();
                    default:
                        // The initial report made here is not flagged with IsInitial, unlike the
                        // SFR and statistics reports.
                        return first == null && (transaction.Type ?? "").EndsWith("report", StringComparison.Ordinal) ? new FssReportDocument() : null;
                    }
                });
            return dc;
        }
    }

    /// <summary>Whether the program shows the social insurance fund's reports.</summary>
    public interface IFssAvailability
    {
        bool Disabled { get; }
    }

    /// <summary>
    /// Reports to the social insurance fund are no longer added; the program shows them (and keeps their certificates)
    /// only while its database holds such reports from before.
    /// </summary>
    public class FssAvailability : IFssAvailability
    {
        /// <summary>
        /// Opens a new container on every read of Disabled; nothing is cached.
        /// </summary>
        private readonly ISessionContainerFactory sessionContainerFactory;

        public FssAvailability(ISessionContainerFactory sessionContainerFactory)
        {
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
        }

        /// <summary>
        /// Each read queries the database. An empty database gives Disabled true, and a single FSS
        /// docflow from before gives false.
        /// </summary>
        public bool Disabled
        {
            get
            {
                // A plain container, not the committed kind, is enough for this query. It asks for
                // at most one FSS docflow under an always-true condition and treats a count of
                // zero as disabled.
                using (var sessionContainer = sessionContainerFactory.GetSessionContainer())
                    return sessionContainer.Get<INHibernateService>().Find(DCType.Fss, 1, Service.NHibernateTools.DbExpression.True).Count == 0;
            }
        }
    }
}

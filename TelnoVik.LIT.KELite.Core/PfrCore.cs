// TelnoVik.LIT.KELite.Core: the core of the reports to the pension fund: a set of bunch files becomes a report's
// docflow (read, its restrictions applied, the insurer and its office found), and the insurer is found again later.
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.ConvertersPFR;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesGrouping;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesRestrictions;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrSubjectsDetecting;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.Sorting;
using TelnoVik.LIT.KELite.Core.Service;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Core.Docflows.Models;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Service.Transport;
using KE.API.ExternDocflowServiceV2;
using KE.API.ExternDocflowServiceV2.DocflowDescriptions;
using KE.API.TransportObjects;
using Kontur.KELite.Api.Client.V1.Docflows.POCOs;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.KELite.Core
{
    /// <summary>
    /// The bunch-reading methods turn pension-fund bunch files into a saved report docflow, and can
    /// later retry attaching its insurer.
    /// </summary>
    public interface IPfrCore : IDCCore
    {
        /// <summary>
        /// The report of the bunches, with its attachments. A file that is no bunch, or a set that breaks the
        /// restrictions, ends in <see cref="AddDocumentErrorException"/>; the insurer is left unset when no account has it.
        /// </summary>
        IPFRReportDC CreateDCFromFiles(IEnumerable<IDocumentProxy> bunches, IFileDocumentProxy[] attachments);

        /// <summary>
        /// Finds the insurer of the report's registration number among the accounts again. When none has it, the
        /// first attempt ends in <see cref="AddDocumentWarningException"/> (with the insurer's INN and KPP, so that its
        /// organization can be fetched), a repeated one in <see cref="AddDocumentErrorException"/>.
        /// </summary>
        void ReassignDCOrganization(IPFRReportDC dc, bool isRepeatedAttempt);

        /// <summary>
        /// Removal goes through the common core, like that of other docflow kinds.
        /// </summary>
        void RemoveDC(IPFRReportDC dc);
    }

    /// <summary>
    /// Create reads each file into a descriptor, validates the set, and fills the report from the
    /// descriptor of the lowest bunch type. It saves the report in one committed session, reads it
    /// back through the common core, and announces it with DCCreatedEvent. The insurer found then,
    /// or later by ReassignDCOrganization, sets the organization record, the organization and the
    /// office. Send uses the office's UpfrCode.
    /// </summary>
    public class PfrCore : DCCoreBase, IPfrCore
    {
        private readonly ISessionContainerFactory sessionContainerFactory;
        private readonly INotificationBus notificationBus;
        private readonly IDCCommonCore dcCommonCore;
        private readonly IPfrBunchDescriptorFactory bunchDescriptorFactory;
        private readonly IPfrBunchesValidator bunchesValidator;

        public PfrCore(ISessionContainerFactory sessionContainerFactory, INotificationBus notificationBus, IDCCommonCore dcCommonCore,
                       IPfrBunchDescriptorFactory bunchDescriptorFactory, IPfrBunchesValidator bunchesValidator, IJobQueueManager jobQueueManager)
            : base(jobQueueManager)
        {
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
            this.notificationBus = notificationBus ?? throw new ArgumentNullException(nameof(notificationBus));
            this.dcCommonCore = dcCommonCore ?? throw new ArgumentNullException(nameof(dcCommonCore));
            this.bunchDescriptorFactory = bunchDescriptorFactory ?? throw new ArgumentNullException(nameof(bunchDescriptorFactory));
            this.bunchesValidator = bunchesValidator ?? throw new ArgumentNullException(nameof(bunchesValidator));
        }

        public override DCType DCType => DCType.Pfr;

        /// <summary>A report not sent yet that is not being checked, and whose check found no errors unless they are ignored.</summary>
        public override bool CanSend(IDC dc, bool ignoreCheckErrors) =>
            dc is IPFRReportDC report && !report.SendTime.HasValue && report.StatusEnum != PFRReportDCStatus.IsChecking &&
            (ignoreCheckErrors || report.StatusEnum != PFRReportDCStatus.HasErrors);

        /// <summary>
        /// This overload has no protocols, so Create adds a checks-summary stub to the report.
        /// </summary>
        public IPFRReportDC CreateDCFromFiles(IEnumerable<IDocumentProxy> bunches, IFileDocumentProxy[] attachments) =>
            Create(bunches, new IFileDocumentProxy[0], attachments);

        /// <summary>The report of the bunches with the protocols of their check (made by another program) and the attachments.</summary>
        public IPFRReportDC CreateDCFromFiles(IFileDocumentProxy[] bunches, IFileDocumentProxy[] protocols, IFileDocumentProxy[] attachments) =>
            Create(bunches, protocols, attachments);

        /// <summary>The report of the bunches, with its insurer found (or the warning that it is not).</summary>
        public IPFRReportDC CreateAndReassignDCFromFiles(IFileDocumentProxy[] bunches, IFileDocumentProxy[] attachments)
        {
            // Only a report left without an insurer is reassigned, as a first attempt. A missing
            // insurer therefore ends here in AddDocumentWarningException, after the report has
            // already been saved.
            var dc = CreateDCFromFiles(bunches, attachments);
            if (dc.PfrOrganization == null)
                ReassignDCOrganization(dc, false);
            // Reading the report again through the common core returns it with the insurer that
            // ReassignDCOrganization saved, rather than the instance made before it.
            return (IPFRReportDC)dcCommonCore.GetDC(dc.Id);
        }

        public void ReassignDCOrganization(IPFRReportDC dc, bool isRepeatedAttempt)
        {
            if (dc == null) throw new ArgumentNullException(nameof(dc));
            // Stays null when the insurer is found. Otherwise it holds the descriptor naming the
            // insurer, which is used after the session has ended to build the exception.
            IPfrBunchDescriptor unassigned = null;
            // The committed container writes the changes when it ends, so the notification below
            // runs only after the report is saved.
            using (var sessionContainer = sessionContainerFactory.GetSessionCommitedContainer())
            {
                var nhibernateService = sessionContainer.Get<INHibernateService>();
                // The report is loaded anew in this session and changed there. An id missing from
                // the database throws ArgumentException.
                var report = nhibernateService.Get<PFRReportDC>(dc.Id) ?? throw new ArgumentException($"Документооборот {dc.Id} не найден в базе данных", nameof(dc));
                // The bunches are ordered with PfrBunchesSorter and the first is read. A report
                // with no bunches falls back to a descriptor holding only the report's
                // registration number; it has no INN, so the detector gets a null INN/KPP.
                var bunch = report.Bunches.OrderBy(b => b, new PfrBunchesSorter()).FirstOrDefault();
                var firstBunch = bunch == null ? new PfrBunchDescriptor {PfrRegistrationNumber = report.PfrRegistrationNumber} : PfrBunchConverter.Read(bunch.GetContent(), bunch.FileName);
                // The lookup uses the report's stored registration number with the first bunch's
                // INN/KPP. A null result means no account has the insurer.
                var subjects = new PfrSubjectsDetector(nhibernateService).Detect(report.PfrRegistrationNumber, InnKppOf(firstBunch));
                if (subjects == null)
                    unassigned = firstBunch;
                else
                {
                    Assign(report, subjects);
                    nhibernateService.SaveOrUpdate(report);
                }
            }
            if (unassigned == null)
            {
                // The lists take the report again, now with its insurer.
                notificationBus.Notify(new DCCreatedEvent(dcCommonCore.GetDC(dc.Id)));
                return;
            }
            var message = $"Страхователь с регистрационным номером {unassigned.PfrRegistrationNumber} не найден";
            // Both exceptions name the registration number from the descriptor. The INN/KPP entry
            // of the warning is null when the descriptor has no INN.
            if (isRepeatedAttempt)
                throw new AddDocumentErrorException(message, "Добавьте организацию в меню \"Настройки/Пользователи и организации\" и настройте для нее отчетность в ПФР.");
            throw new AddDocumentWarningException(DCType.Pfr, AddDocumentWarningType.InvalidOrganization, message, "Сведения добавлены без организации.",
                                                  new Dictionary<AdditionExceptionParams, object>
                                                      {
                                                          {AdditionExceptionParams.OrganizationInnKpp, InnKppOf(unassigned)?.ToString()},
                                                          {AdditionExceptionParams.OrganizationRegNumber, unassigned.PfrRegistrationNumber}
                                                      });
        }

        public void RemoveDC(IPFRReportDC dc) => dcCommonCore.RemoveDC(dc);

        /// <summary>Sends the bunches and attachments to the insurer's office under its registration number.</summary>
        protected internal override void Send(DC dc, IKETransport transport, bool ignoreCheckErrors)
        {
            // The report's status is IsSending during the exchange. Sent is set only when
            // ReportExchange.Send returns without throwing.
            var report = (PFRReportDC)dc;
            report.StatusEnum = PFRReportDCStatus.IsSending;
            // Bunches go as Report, the description as Description, and every other document as
            // Attachment. The office code is null when the report has no office.
            ReportExchange.Send(dc, transport, transport.DocflowsApi.PfrReportServiceApi, ExternDocFlowEnum.PfrReport, TransactionTypes.Pfr.Report,
                                document => document is PFRBunchDocument ? DocumentTypes.PfrReport.Report
                                            : document is PFRReportDescriptionDocument ? DocumentTypes.PfrReport.Description
                                            : DocumentTypes.PfrReport.Attachment,
                                new PfrReportDocflowDescription(report.PfrInspection?.UpfrCode, report.PfrRegistrationNumber));
            report.StatusEnum = PFRReportDCStatus.Sent;
        }

        protected internal override DC FindReceivedDC(INHibernateService nHibernateService, KELiteDocflow docflow) => nHibernateService.Get<PFRReportDC>(docflow.Id);

        /// <summary>
        /// The fund's answers by their transaction: the acknowledgement, the protocol (taken in or not) with its
        /// appendices, the error of sending; the bunches and attachments of a report sent from elsewhere.
        /// </summary>
        protected internal override DC ReceiveDocflow(INHibernateService nHibernateService, KELiteDocflow docflow, IAccount account, Func<DocumentDTO, byte[]> readContent)
        {
            // A report already stored under the docflow's id is reused; otherwise a new one is
            // made for the account. A null from NewReceived makes the whole receive return null.
            var dc = (PFRReportDC)FindReceivedDC(nHibernateService, docflow) ?? ReportExchange.NewReceived<PFRReportDC>(nHibernateService, docflow, account);
            if (dc == null)
                return null;
            ReportExchange.Receive(dc, docflow, readContent, (transaction, received, first) =>
                {
                    // The appendix check comes before the transaction's type. A protocol appendix
                    // in any transaction therefore becomes an appendix parented to the document
                    // passed as first.
                    if (received.Type == DocumentTypes.PfrReport.ProtocolAppendix)
                        return new PFRReportProtocolAppendixDocument {ParentDocument = first};
                    switch (transaction.Type)
                    {
                    case TransactionTypes.Pfr.ReportAcknowledgement:
                        return new PFRReportAcknowledgementDocument();
                    case TransactionTypes.Pfr.ProtocolPositive:
                    case TransactionTypes.Pfr.ProtocolNegative:
                        // Accepted is true only for the positive protocol.
                        return new PFRReportProtocolDocument {Accepted = transaction.Type == TransactionTypes.Pfr.ProtocolPositive};
                    case TransactionTypes.Pfr.ReportSendError:
                    case TransactionTypes.Pfr.UpfrError:
                        return new PFRSendErrorDocument();
                    default:
                        // Other transactions are taken only when their type ends in "report",
                        // compared ordinally and case-sensitively. A null type counts as empty and
                        // so returns null.
                        if (!(transaction.Type ?? "").EndsWith("report", StringComparison.Ordinal))
                            return null;
                        // Within such a transaction, the received type picks the document:
                        // Attachment gives an attachment, Description a description, and anything
                        // else a bunch.
                        return received.Type == DocumentTypes.PfrReport.Attachment ? new PFRAttachmentDocument()
                               : received.Type == DocumentTypes.PfrReport.Description ? new PFRReportDescriptionDocument()
                               : (Document)new PFRBunchDocument();
                    }
                });
            return dc;
        }

        /// <summary>The bunches are checked by the fund's office when the report comes (the queue has no check of its own for them).</summary>
        protected override Job NewCheckJob(IDC dc) => null;

        /// <summary>
        /// The report has no printed-form jobs and no check-result jobs. Both methods return empty
        /// sequences rather than null.
        /// </summary>
        protected override IEnumerable<Job> NewRequestPrintedFormJobs(IDC dc) => new Job[0];

        protected override IEnumerable<Job> NewRetrieveCheckResultsJobs(IAccount account) => new Job[0];

        private IPFRReportDC Create(IEnumerable<IDocumentProxy> bunchFiles, IFileDocumentProxy[] protocols, IFileDocumentProxy[] attachments)
        {
            if (bunchFiles == null) throw new ArgumentNullException(nameof(bunchFiles));
            // Every file is read before validation; the first unreadable file throws
            // AddDocumentErrorException and nothing is saved. ToList reads each file once, so the
            // later Selects reuse the descriptors instead of calling Read again.
            var bunches = bunchFiles.Select(file => new {File = file, Descriptor = Read(file)}).ToList();
            // Only problems of type Error stop creation; the others are dropped. The error
            // messages are joined with newlines into the exception's advice.
            var errors = bunchesValidator.Validate(bunches.Select(bunch => bunch.Descriptor).ToList()).Where(problem => problem.Type == ProblemType.Error).ToList();
            if (errors.Count > 0)
                throw new AddDocumentErrorException("Неверный комплект пачек.", string.Join("\n", errors.Select(problem => problem.Message)));

            // The descriptor of the lowest PfrBunchType supplies the registration number, period,
            // form type and correction type. An empty set that passes validation makes First throw
            // InvalidOperationException.
            var first = bunches.Select(bunch => bunch.Descriptor).OrderBy(descriptor => descriptor.PfrBunchType).First();
            Guid dcId;
            using (var sessionContainer = sessionContainerFactory.GetSessionCommitedContainer())
            {
                var nhibernateService = sessionContainer.Get<INHibernateService>();
                var dc = new PFRReportDC
                    {
                        PfrRegistrationNumber = first.PfrRegistrationNumber,
                        PeriodOtchStart = first.ReportingPeriod?.Begin,
                        PeriodOtchFinish = first.ReportingPeriod?.End,
                        FormName = PfrReportDCFormKindDetector.GetFormsShortName(bunches.Select(bunch => bunch.Descriptor.PfrBunchType).OrderBy(type => type)),
                        FormType = first.FormType,
                        CorrectionType = first.CorrectionType
                    };
                // A null result leaves the insurer, organization and office unset, and the report
                // is still saved without them.
                var subjects = new PfrSubjectsDetector(nhibernateService).Detect(first.PfrRegistrationNumber, InnKppOf(first));
                if (subjects != null)
                    Assign(dc, subjects);
                var bunchDocuments = new List<PFRBunchDocument>();
                foreach (var bunch in bunches)
                {
                    var document = new PFRBunchDocument
                        {
                            FileName = bunch.File.FileName ?? bunch.Descriptor.FileName,
                            FormName = bunch.Descriptor.FormName,
                            Description = bunch.Descriptor.FormName,
                            PfrBunchType = bunch.Descriptor.PfrBunchType,
                            BunchNumber = bunch.Descriptor.BunchNumber,
                            Content = bunch.File.Data.ReadAllBytes()
                        };
                    bunchDocuments.Add(document);
                    dc.AddDocument(document);
                }
                // Null attachments are taken as none.
                foreach (var attachment in attachments ?? new IFileDocumentProxy[0])
                    dc.AddDocument(new PFRAttachmentDocument {FileName = attachment.FileName, Content = attachment.Data.ReadAllBytes()});
                // The checks-summary stub is added only when there are no protocols.
                if ((protocols ?? new IFileDocumentProxy[0]).Length == 0)
                    dc.AddDocument(new PFRChecksSummaryDocumentStub());
                // Each protocol is parented to the first bunch whose file name, without extension,
                // appears in the protocol's name, ignoring case; otherwise it has no parent. For
                // example, bunch "PFR_001.xml" gives "PFR_001", which "protocol_pfr_001.txt"
                // contains.
                foreach (var protocol in protocols ?? new IFileDocumentProxy[0])
                    dc.AddDocument(new CheckDocument
                        {
                            FileName = protocol.FileName,
                            UserType = "Протокол проверки",
                            ContentType = ContentType.Text,
                            Content = protocol.Data.ReadAllBytes(),
                            ParentDocument = bunchDocuments.FirstOrDefault(bunch => ProtocolIsOf(protocol.FileName, bunch.FileName))
                        });
                dc.OperatorName = sessionContainer.Get<IOperatorsSettingsProvider>().Settings.CurrentOperator;
                nhibernateService.SaveOrUpdate(dc);
                // Only the id is kept past the session. The report is read back through the common
                // core after the commit, and that copy is announced and returned.
                dcId = dc.Id;
            }
            var created = (IPFRReportDC)dcCommonCore.GetDC(dcId);
            notificationBus.Notify(new DCCreatedEvent(created));
            return created;
        }

        private IPfrBunchDescriptor Read(IDocumentProxy file)
        {
            try
            {
                return bunchDescriptorFactory.Create(file);
            }
            catch (PfrBunchFormatException exception)
            {
                // A bad bunch format becomes an AddDocumentErrorException with advice, keeping the
                // format error as its inner exception.
                throw new AddDocumentErrorException(exception.Message, "Добавьте файлы пачек, подготовленные для отправки в ПФР.", exception);
            }
        }

        private static void Assign(PFRReportDC dc, PfrSubjects subjects)
        {
            dc.PfrOrganizationRecord = subjects.PfrOrganization;
            dc.Organization = subjects.Organization;
            dc.PfrInspection = subjects.PfrInspection;
        }

        /// <summary>
        /// A missing or whitespace INN gives null. Otherwise the INN is paired with the KPP as it
        /// stands, null included.
        /// </summary>
        private static InnKpp InnKppOf(IPfrBunchDescriptor bunch) =>
            string.IsNullOrWhiteSpace(bunch?.Inn) ? null : new InnKpp(bunch.Inn, bunch.Kpp);

        /// <summary>A protocol of another program's check names the bunch's file (without its extension) in its own name.</summary>
        private static bool ProtocolIsOf(string protocolFileName, string bunchFileName) =>
            !string.IsNullOrEmpty(protocolFileName) && !string.IsNullOrEmpty(bunchFileName) &&
            protocolFileName.IndexOf(System.IO.Path.GetFileNameWithoutExtension(bunchFileName), StringComparison.OrdinalIgnoreCase) >= 0;
    }
}

/*
 * Drives the tax service docflows end to end through a real core. Each test instance builds its
 * own directory tree, settings file, container and database, and writes hand-made report,
 * submission or ION request files. It creates docflows from those files through the matching core,
 * then feeds in response documents to check how status, send permission and view descriptors
 * change. Receive adds a document in its own committed session and rereads the docflow through the
 * core. Search turns a DbExpression into ids with core.Find and loads descriptors for them.
 * AddAccountWithOrganization stores the one account and organization whose INN and KPP the
 * generated files carry, and Dispose tears the container and directory down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using RoboCore.V2.ObjectFactory;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.ContainerResolversConfigurators;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Base;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Submission;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Submission.Documents;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ION;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;
using TelnoVik.LIT.KELite.Core.Data.MNSReport;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Fns534Submission;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.FnsIon;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.FnsReport;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;
using TelnoVik.LIT.KELite.Tools.Formats.Data;
using Xunit;

namespace Tests.KELiteCore
{
    /// <summary>
    /// The tax service's docflows made from their files by the core as the Reports sender builds it (its container on a
    /// settings file naming a temporary SQLite database), read on the shipped forms classification; the files are
    /// written here in the formats the format readers take.
    /// </summary>
    public class FnsDocflowsTests : IDisposable
    {
        /// <summary>
        /// Inn and Kpp are written into every generated file and into the saved organization; the
        /// tests compare them with parsed fields and with the warning key, which joins them with a
        /// hyphen.
        /// </summary>
        private const string Inn = "7701234567";
        private const string Kpp = "770101001";
        /// <summary>
        /// A new Guid per instance: xUnit builds a fresh class instance for each test, so every
        /// test gets its own directories and database file under this root, and Dispose deletes the
        /// whole tree.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "kelite-fns-" + Guid.NewGuid().ToString("N"));
        private readonly Container container;
        private readonly IKELiteCore core;

        public FnsDocflowsTests()
        {
            var configuration = new ApplicationConfigurationLocation(Path.Combine(root, "Config"));
            var data = new ApplicationDataLocation(Path.Combine(root, "Data"));
            // The settings file is written before the provider and container are made from these
            // locations; its data source is KELite.sdf in the Data folder under root.
            File.WriteAllText(configuration.CoreSettingFile.GetPath(),
                              $@"<?xml version=""1.0"" encoding=""utf-8""?>
<KELiteCoreSettings><MsSqlDbSetting><ServerType>MsSqlce</ServerType><DataSource>{Path.Combine(root, "Data", "KELite.sdf")}</DataSource></MsSqlDbSetting></KELiteCoreSettings>");
            var settingsProvider = new KELiteCoreSettingsProvider(configuration, data);
            container = KELiteContainerConfigurator.Create(settingsProvider, configuration, data, new ApplicationLogsLocation(Path.Combine(root, "Logs")));
            // UpdatesRunner.Run gets the database setting the provider exposes, and it runs before
            // the first IKELiteCore is resolved.
            UpdatesRunner.Run(null, true, settingsProvider.Settings.MsSqlDbSetting);
            // The container hands out a factory rather than the core; it is called once here, and
            // that one core serves the whole test.
            core = container.Get<Func<IKELiteCore>>()();
        }

        public void Dispose()
        {
            // The container is disposed first, then the root is removed; the Exists check keeps
            // Directory.Delete from throwing when root is absent.
            container.Dispose();
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }

        [Fact]
        public void ReportFileBecomesADocflowOfItsOrganizationWhoseStatusFollowsItsDocuments()
        {
            // The account is stored first so the created docflow can be matched to its
            // organization; the warning test shows that without it the docflow gets no
            // organization.
            var organization = AddAccountWithOrganization();
            // FnsReport takes КодНО from the fourth '_' part of the id: for NO_NDS_7701_7702_...
            // that is 7702, which the test expects as KodNo while IdPol reads 7701. Period 21 of
            // 2024 with correction 0 is expected to read as 1 January to 31 March 2024 and as
            // "первичный".
            var reportFile = WriteFile("NO_NDS_7701_7702_7701234567770101001_20240420_A1B2.xml", FnsReport("NO_NDS_7701_7702_7701234567770101001_20240420_A1B2", "1151001", "5.08", "21", "2024", "0"));
            // The attachment is a bare Файл element; the test only checks that it becomes a
            // ReportAttachmentDocument whose parent is the report.
            var attachment = WriteFile("NO_NDS.8_7701_7702_7701234567770101001_20240420_C3D4.xml", "<Файл />");

            // The created docflow comes back through the out parameter and is then read again by
            // id, so the assertions see what was stored.
            core.GetDCCore<IFnsCore>().CreateDCFromFile(new FnsDCCreationParams(new FileDocumentProxy(reportFile), null, new[] {new FileDocumentProxy(attachment)}), out var created);

            var dc = (Fns534ReportDC)core.DCCommonCore.GetDC(created.Id);
            var report = dc.GetReport();
            Assert.Equal(DCType.Fns, dc.DCType);
            Assert.Equal(organization.Id, dc.Organization.Id);
            // Ten parsed values are compared as one array, so a failure shows every field at once;
            // FullName is the НаимОрг attribute FnsReport writes.
            Assert.Equal(new object[] {"НДС", "1151001", Inn, Kpp, "ООО Ромашка", "7701", "7702", "первичный", new DateTime(2024, 1, 1), new DateTime(2024, 3, 31)},
                         new object[] {report.FormName, report.Knd, report.Inn, report.Kpp, report.FullName, report.IdPol, report.KodNo, report.PrizVidDoc, report.PeriodOtchStart, report.PeriodOtchFinish});
            Assert.Equal(report.Id, dc.FindDocument<ReportAttachmentDocument>().ParentDocument.Id);
            Assert.Equal(Fns534ReportDCStatus.New, dc.Fns534Status);
            // IsNds2015_OrHigher is expected to be true for this 1151001 report in format version
            // 5.08.
            Assert.True(container.Get<IFnsReportTypeDetector>().IsNds2015_OrHigher(dc));

            // Each Receive stores one document and rereads the docflow, so the status is traced
            // after every arrival: pending check results give InProcessing, and a Warning protocol
            // gives ReadyButInvalid, shown as CheckedWarnings, yet sending is still allowed.
            Assert.Equal(Fns534ReportDCStatus.InProcessing, Receive(dc.Id, new CheckResultsPendingDocument()).Fns534Status);
            var checkedReport = Receive(dc.Id, new ProviderProtocol {CheckResult = KELiteCheckResult.Warning});
            Assert.Equal(Fns534ReportDCStatus.ReadyButInvalid, checkedReport.Fns534Status);
            Assert.Equal(CommonDCUIStatuses.CheckedWarnings, checkedReport.UIStatus);
            Assert.True(core.GetDCCore(DCType.Fns).CanSend(checkedReport, false));
            // A date confirmation moves the docflow to Sending, after which CanSend with the same
            // false argument turns false.
            var sent = Receive(dc.Id, new DateConfirmationDocument());
            Assert.Equal(Fns534ReportDCStatus.Sending, sent.Fns534Status);
            Assert.False(core.GetDCCore(DCType.Fns).CanSend(sent, false));
            // A delivery notice, a positive acceptance and then a negative processing result lead
            // to Sent_WorkingOut, then Sent_WaitingProcessingResults, and finally Done, which the
            // UI shows as ProcessedWarning.
            Assert.Equal(Fns534ReportDCStatus.Sent_WorkingOut, Receive(dc.Id, new DeliveryNotificationDocument()).Fns534Status);
            Assert.Equal(Fns534ReportDCStatus.Sent_WaitingProcessingResults, Receive(dc.Id, new AcceptanceResultPositiveDocument()).Fns534Status);
            var processed = Receive(dc.Id, new ProcessingResultNegativeDocument());
            Assert.Equal(Fns534ReportDCStatus.Done, processed.Fns534Status);
            Assert.Equal(CommonDCUIStatuses.ProcessedWarning, processed.UIStatus);
        }

        [Fact]
        public void SubmissionFileBecomesADocflowWhoseStatusFollowsItsDocuments()
        {
            var organization = AddAccountWithOrganization();
            // KND 1150001 with correction 1 is expected to read as "Уведомление о переходе на УСН"
            // and "корректирующий"; IfnsCode 7701 is the fourth id part that FnsReport copies into
            // КодНО.
            var inventory = WriteFile("UT_UVPERUSN_7701_7701_7701234567770101001_20240420_E5.xml", FnsReport("UT_UVPERUSN_7701_7701_7701234567770101001_20240420_E5", "1150001", "5.03", "34", "2024", "1"));
            // The scan becomes the Fns534SubmissionAttachmentDocument whose parent is the
            // submission.
            var scan = WriteFile("scan.pdf", "%PDF-1.4");

            // Unlike the report core, this CreateDCFromFile returns a result carrying the DC or
            // the Exception, so the test checks that Exception is null before using DC.
            var result = core.GetDCCore<IFns534SubmissionDCCore>().CreateDCFromFile(
                new Fns534SubmissionDCCreationParams(new FileDocumentProxy(inventory), null, new[] {new FileDocumentProxy(scan)}));

            Assert.Null(result.Exception);
            var dc = (Fns534SubmissionDC)core.DCCommonCore.GetDC(result.DC.Id);
            var submission = dc.FindDocument<Fns534SubmissionDocument>();
            Assert.Equal(organization.Id, dc.Organization.Id);
            Assert.Equal(new object[] {"Уведомление о переходе на УСН", "1150001", Inn, Kpp, "7701", "корректирующий"},
                         new object[] {submission.FormName, submission.Knd, submission.Inn, submission.Kpp, submission.IfnsCode, submission.PrizVidDoc});
            Assert.Equal(submission.Id, dc.FindDocument<Fns534SubmissionAttachmentDocument>().ParentDocument.Id);
            // The fresh docflow's status is read through the IFns534SubmissionDC interface,
            // whereas later steps read SubmissionStatus on the class.
            Assert.Equal(Fns534SubmissionDCStatus.CreatedDC, ((IFns534SubmissionDC)dc).Status);

            // An Ok provider protocol gives CheckDone_Ok; a warrant protocol with Error then turns
            // it into CheckDone_Error.
            Assert.Equal(Fns534SubmissionDCStatus.CheckDone_Ok, Receive<Fns534SubmissionDC>(dc.Id, new ProviderProtocol {CheckResult = KELiteCheckResult.Ok}).SubmissionStatus);
            var warrantRejected = Receive<Fns534SubmissionDC>(dc.Id, new WarrantProviderProtocolDocument {CheckResult = KELiteCheckResult.Error});
            Assert.Equal(Fns534SubmissionDCStatus.CheckDone_Error, warrantRejected.SubmissionStatus);
            // In this status CanSend depends on its second argument: false refuses and true
            // allows.
            Assert.False(core.GetDCCore(DCType.Fns534Submission).CanSend(warrantRejected, false));
            Assert.True(core.GetDCCore(DCType.Fns534Submission).CanSend(warrantRejected, true));
            // Date confirmation, delivery notice and positive acceptance step through Sent,
            // ReceiptReceived and ResultPositive, the last shown as Processed.
            Assert.Equal(Fns534SubmissionDCStatus.Sent, Receive<Fns534SubmissionDC>(dc.Id, new DateConfirmationDocument()).SubmissionStatus);
            Assert.Equal(Fns534SubmissionDCStatus.ReceiptReceived, Receive<Fns534SubmissionDC>(dc.Id, new DeliveryNotificationDocument()).SubmissionStatus);
            var accepted = Receive<Fns534SubmissionDC>(dc.Id, new AcceptanceResultPositiveDocument());
            Assert.Equal(Fns534SubmissionDCStatus.ResultPositive, accepted.SubmissionStatus);
            Assert.Equal(CommonDCUIStatuses.Processed, accepted.UIStatus);
        }

        [Fact]
        public void IonRequestIsMadeAnsweredAndShownWithItsStatuses()
        {
            // The returned organization is not needed; the payer check below only needs it to
            // exist.
            AddAccountWithOrganization();
            // IonRequest always writes the same ИдФайл, KND and КодНО; the call chooses service
            // code 1 and its НаДату date.
            var requestFile = WriteFile("IZ_ZAPR_7701_7701_7701234567770101001_20240420_F6.xml", IonRequest("1", "<СпрРасБюд НаДату=\"01.04.2024\" />"));

            // The ION core takes a plain path and returns a result object instead of using an out
            // parameter.
            var result = core.GetDCCore<IIonCore>().CreateDCFromFile(requestFile);

            Assert.Null(result.Exception);
            // CheckOrganizationExists, called with false as its second argument, is expected to
            // find the organization saved above.
            Assert.True(container.Get<IFnsIonPayerOrganizationChecker>().CheckOrganizationExists(result.DC, false));
            var dc = (FnsIonDC)core.DCCommonCore.GetDC(result.DC.Id);
            Assert.Equal(FnsIonDCStatus.Prepared, dc.IonStatus);
            // Status path: Prepared, then Checked after an Ok protocol, Sent after date
            // confirmation, DeliveredToInspection after the acknowledgement, and
            // InspectionResponse after a stateReport response.
            Assert.Equal(FnsIonDCStatus.Checked, Receive<FnsIonDC>(dc.Id, new ProviderProtocol {CheckResult = KELiteCheckResult.Ok}).IonStatus);
            Assert.Equal(FnsIonDCStatus.Sent, Receive<FnsIonDC>(dc.Id, new DateConfirmationDocument()).IonStatus);
            Assert.Equal(FnsIonDCStatus.DeliveredToInspection, Receive<FnsIonDC>(dc.Id, new FnsIonRequestAcknowledgementDocument()).IonStatus);
            var answered = Receive<FnsIonDC>(dc.Id, new FnsIonResponseDocument {DocumentType = "stateReport", FileName = "IU_SP.xml"});
            Assert.Equal(FnsIonDCStatus.InspectionResponse, answered.IonStatus);

            // The descriptor is built from a freshly read docflow, so it reflects every document
            // received so far.
            var shown = (IFnsIonDCViewDescriptor)DCViewDescriptorFactory.Create(core.DCCommonCore.GetDC(dc.Id));
            Assert.Equal(FnsIonDCStatuses.Response, shown.DCUIStatus);
            // BeginPeriod is the НаДату date 01.04.2024 from the request body, and
            // OrganizationTitle is the saved Title "Ромашка", not the НаимОрг in the file.
            Assert.Equal(new object[] {"1", "Справка о состоянии расчетов", Inn, Kpp, "7701", "Ромашка", new DateTime(2024, 4, 1)},
                         new object[] {shown.ServiceId, shown.ServiceDescription, shown.RequestInn, shown.RequestKpp, shown.InspectionCode, shown.OrganizationTitle, shown.BeginPeriod});
            Assert.NotNull(shown.ReceiveDateTime);
            // After a response, the descriptor reports the docflow as auto-archivable and no
            // longer sendable.
            Assert.True(shown.IsAutoArchivable);
            Assert.False(shown.CanSend);
            // A further response of RejectionType moves the status on to
            // InspectionResponseReceipt.
            Assert.Equal(FnsIonDCStatus.InspectionResponseReceipt, Receive<FnsIonDC>(dc.Id, new FnsIonResponseDocument {DocumentType = FnsIonResponseDocument.RejectionType}).IonStatus);
        }

        [Fact]
        public void ViewDescriptorsListTheDocflowsTheSearchFiltersSelect()
        {
            // One account, then four docflows of three kinds; each search below must pick exactly
            // the one it targets.
            AddAccountWithOrganization();
            var fns = core.GetDCCore<IFnsCore>();
            // Period 21 with correction 0: first quarter, primary, left in its initial status.
            fns.CreateDCFromFile(new FnsDCCreationParams(new FileDocumentProxy(WriteFile("q1.xml", FnsReport("NO_NDS_7701_7701_7701234567770101001_20240420_Q1", "1151001", "5.08", "21", "2024", "0"))), null, null), out var firstQuarter);
            // Period 22 with correction 1: expected to end on 30 June 2024 and to read as
            // corrective.
            fns.CreateDCFromFile(new FnsDCCreationParams(new FileDocumentProxy(WriteFile("q2.xml", FnsReport("NO_NDS_7701_7701_7701234567770101001_20240720_Q2", "1151001", "5.08", "22", "2024", "1"))), null, null), out var secondQuarter);
            // Only the second quarter gets an Ok protocol, which the corrective search expects as
            // ReadyToSend, shown as CheckedOK and sendable.
            Receive(secondQuarter.Id, new ProviderProtocol {CheckResult = KELiteCheckResult.Ok});
            var submission = core.GetDCCore<IFns534SubmissionDCCore>().CreateDCFromFile(new Fns534SubmissionDCCreationParams(
                new FileDocumentProxy(WriteFile("s.xml", FnsReport("UT_UVPERUSN_7701_7701_7701234567770101001_20240420_S", "1150001", "5.03", "34", "2024", "0"))), null, null)).DC;
            // Service code 2 with Год 2023 is expected to cover that year, so its EndPeriod reads
            // 31 December 2023.
            var request = core.GetDCCore<IIonCore>().CreateDCFromFile(WriteFile("ion.xml", IonRequest("2", "<ВыпОперРас Год=\"2023\" />"))).DC;

            // The four conditions are ANDed: INN, corrective kind matched by Like, ReadyToSend
            // status and inspection 7701. The first quarter fails on kind and status, so only the
            // second quarter remains.
            var corrective = Search<IFnsReportDCViewDescriptor>(new FnsReportDescriptorsFactory(), DbExpression.LogicExpression(
                LogicOperator.And,
                DbExpression.FieldExpression(Report.innField, SqlOperator.Equals, Inn),
                DbExpression.FieldExpression(Report.prizVidDocField, SqlOperator.Like, "корректирующий"),
                DbExpression.InExpression(FnsReportDC.Fns534StatusField, new[] {Fns534ReportDCStatus.ReadyToSend}),
                DbExpression.FieldExpression(Inspection.InspectionCodeField, SqlOperator.Equals, "7701")));
            Assert.Equal(new[] {secondQuarter.Id}, corrective.Select(descriptor => descriptor.Id));
            Assert.Equal(new object[] {"НДС", "1151001", "корректирующий", new DateTime(2024, 6, 30), "7701", CommonDCUIStatuses.CheckedOK, true},
                         new object[] {corrective[0].FormName, corrective[0].KND, corrective[0].PrizVidDok, corrective[0].EndPeriod, corrective[0].InspectionCode, corrective[0].DCUIStatus, corrective[0].CanSend});
            // A period end on or before 31 March 2024 keeps the first quarter, which ends 31
            // March, and drops the second, which ends 30 June.
            var firstPeriod = Search<IFnsReportDCViewDescriptor>(new FnsReportDescriptorsFactory(),
                                                                DbExpression.FieldExpression(Report.periodOtchFinishField, SqlOperator.LessOrEqual, new DateTime(2024, 3, 31)));
            Assert.Equal(new[] {firstQuarter.Id}, firstPeriod.Select(descriptor => descriptor.Id));

            // KND and the Unregistered stored status select the single submission; Search finds
            // ids only for the factory's DCType, so report docflows never enter this result.
            var submissions = Search<IFns534SubmissionDCViewDescriptor>(new Fns534SubmissionDescriptorsFactory(), DbExpression.LogicExpression(
                LogicOperator.And,
                DbExpression.FieldExpression(Fns534SubmissionDocument.KndField, SqlOperator.Like, "1150001"),
                DbExpression.InExpression(Fns534SubmissionDC.StatusField, new[] {Fns534SubmissionDCStatus.Unregistered})));
            Assert.Equal(new[] {submission.Id}, submissions.Select(descriptor => descriptor.Id));
            // TaxPayerFullName is the file's НаимОрг "ООО Ромашка", not the organization title
            // "Ромашка".
            Assert.Equal(new[] {Inn, Kpp, "ООО Ромашка"}, new[] {submissions[0].SubmissionInn, submissions[0].SubmissionKpp, submissions[0].TaxPayerFullName});

            // Service 2, a period start from 2023, inspection 7701 and Prepared status together
            // select the request.
            var requests = Search<IFnsIonDCViewDescriptor>(new FnsIonDescriptorsFactory(), DbExpression.LogicExpression(
                LogicOperator.And,
                DbExpression.FieldExpression(FnsIonRequestDocument.ServiceIdField, SqlOperator.Like, "2"),
                DbExpression.FieldExpression(FnsIonRequestDocument.BeginPeriodField, SqlOperator.GreaterOrEqual, new DateTime(2023, 1, 1)),
                DbExpression.FieldExpression(FnsIonDC.InspCodeField, SqlOperator.Equals, "7701"),
                DbExpression.InExpression(FnsIonDC.StatusField, new[] {FnsIonDCStatus.Prepared})));
            Assert.Equal(new[] {request.Id}, requests.Select(descriptor => descriptor.Id));
            Assert.Equal(new DateTime(2023, 12, 31), requests[0].EndPeriod);
            // No request with service code 1 exists in this test, so the same descriptor search
            // comes back empty.
            Assert.Empty(Search<IFnsIonDCViewDescriptor>(new FnsIonDescriptorsFactory(), DbExpression.FieldExpression(FnsIonRequestDocument.ServiceIdField, SqlOperator.Like, "1")));
        }

        [Fact]
        public void FileOfTheWrongKindIsRefusedWithTheErrorOfAdding()
        {
            // An organization exists, so each refusal here comes from the file's kind rather than
            // from a missing organization.
            AddAccountWithOrganization();
            var reportFile = WriteFile("report.xml", FnsReport("NO_NDS_7701_7701_7701234567770101001_20240420_R", "1151001", "5.08", "21", "2024", "0"));
            var requestFile = WriteFile("request.xml", IonRequest("1", "<СпрРасБюд НаДату=\"01.04.2024\" />"));

            // The report core runs inside CreateSafely of the report wrapper, which the test
            // expects to surface the refusal as an AddDocumentErrorException with a readable
            // message.
            var asReport = Assert.Throws<AddDocumentErrorException>(() => container.Get<IAddFnsReportDCWrapper>().CreateSafely(
                () => core.GetDCCore<IFnsCore>().CreateDCFromFile(new FnsDCCreationParams(new FileDocumentProxy(requestFile), null, null), out _), ""));
            // The ION and submission cores do not throw here; each returns the refusal in the
            // result's Exception, with no DC.
            var asRequest = core.GetDCCore<IIonCore>().CreateDCFromFile(reportFile);
            var asSubmission = core.GetDCCore<IFns534SubmissionDCCore>().CreateDCFromFile(new Fns534SubmissionDCCreationParams(new FileDocumentProxy(reportFile), null, null));

            Assert.Equal("Файл не является отчетом в ФНС.", asReport.Message);
            Assert.Null(asRequest.DC);
            Assert.Equal("Файл не является запросом ИОН.", Assert.IsType<AddDocumentErrorException>(asRequest.Exception).Message);
            Assert.Null(asSubmission.DC);
            Assert.IsType<AddDocumentErrorException>(asSubmission.Exception);
            // No refused attempt stored anything: finding all Fns and FnsIon docflows with
            // DbExpression.True returns none.
            Assert.Empty(core.Find(DCType.Fns, 0, DbExpression.True).Concat(core.Find(DCType.FnsIon, 0, DbExpression.True)));
        }

        [Fact]
        public void ReportOfAnOrganizationNotYetAddedWarnsAndIsGivenItOnceItIs()
        {
            // No account is saved before the file is added, so the report has no organization to
            // match.
            var reportFile = WriteFile("report.xml", FnsReport("NO_NDS_7701_7701_7701234567770101001_20240420_R", "1151001", "5.08", "21", "2024", "0"));
            // Declared outside the lambda so the docflow id is still reachable after the wrapper
            // throws.
            IFns534ReportDC created = null;

            // The warning comes even though CreateDCFromFile has already set created, so the
            // docflow exists and is stored without an organization.
            var warning = Assert.Throws<AddDocumentWarningException>(() => container.Get<IAddFnsReportDCWrapper>().CreateSafely(
                () => core.GetDCCore<IFnsCore>().CreateDCFromFile(new FnsDCCreationParams(new FileDocumentProxy(reportFile), null, null), out created), ""));
            Assert.Equal(AddDocumentWarningType.InvalidOrganization, warning.WarningType);
            // OrganizationKey carries INN and KPP joined by a hyphen: 7701234567-770101001.
            Assert.Equal(Inn + "-" + Kpp, warning.FindParam<string>(TelnoVik.LIT.KELite.Core.Service.AdditionExceptionParams.OrganizationKey));
            Assert.Null(core.DCCommonCore.GetDC(created.Id).Organization);

            // The organization and a warrant cache item for it are saved before reassigning; the
            // test then expects ReassignDCOrganization to give the docflow that organization and a
            // WarrantDocument.
            var organization = AddAccountWithOrganization();
            using (var session = container.Get<ISessionContainerFactory>().GetSessionCommitedContainer())
                session.Get<INHibernateService>().SaveOrUpdate(container.Get<IWarrantDBCacheItemFactory>().Create(organization, true, Encoding.UTF8.GetBytes("<Доверенность />")));
            core.GetDCCore<IFnsCore>().ReassignDCOrganization(created);

            var reassigned = core.DCCommonCore.GetDC(created.Id);
            Assert.Equal(organization.Id, reassigned.Organization.Id);
            Assert.NotNull(reassigned.FindDocument<WarrantDocument>());
        }

        /// <summary>
        /// Saves one account owning one head organization with the class INN and KPP, in a
        /// committed session, and returns the organization whose Id the tests compare with the
        /// docflow's.
        /// </summary>
        private Organization AddAccountWithOrganization()
        {
            var account = new Account {Title = "Бухгалтер", Login = "buh", ServerName = "kelite.local"};
            var organization = new Organization {OrganizationId = Guid.NewGuid(), Inn = Inn, Kpp = Kpp, Title = "Ромашка", IsHead = true};
            account.AddOrganization(organization);
            using (var session = container.Get<ISessionContainerFactory>().GetSessionCommitedContainer())
                session.Get<INHibernateService>().SaveOrUpdate(account);
            return organization;
        }

        /// <summary>The document arrives at the docflow as the receiving adds it, in a session of its own.</summary>
        private TDC Receive<TDC>(Guid dcId, Document document) where TDC : DC
        {
            // The docflow is loaded through NHibernate in this session rather than taken from the
            // core, so AddDocument and SaveOrUpdate act on the instance this session holds.
            using (var session = container.Get<ISessionContainerFactory>().GetSessionCommitedContainer())
            {
                var nHibernateService = session.Get<INHibernateService>();
                var dc = nHibernateService.Get<TDC>(dcId);
                dc.AddDocument(document);
                nHibernateService.SaveOrUpdate(dc);
            }
            // The docflow is read back through the core only after the session is disposed, so the
            // result reflects what was stored; the cast throws InvalidCastException if the docflow
            // is of another type.
            return (TDC)core.DCCommonCore.GetDC(dcId);
        }

        /// <summary>
        /// Shortcut for report docflows, used throughout the first test's status chain.
        /// </summary>
        private Fns534ReportDC Receive(Guid dcId, Document document) => Receive<Fns534ReportDC>(dcId, document);

        private IList<TDescriptor> Search<TDescriptor>(IDescriptorsFactory factory, DbExpression condition)
        {
            // core.Find narrows by the factory's DCType and the condition to a list of ids; the
            // descriptors are then loaded for exactly those ids, with a null condition, in an
            // ordinary session.
            var ids = core.Find(factory.DCType, 0, condition);
            using (var session = container.Get<ISessionContainerFactory>().GetSessionContainer())
                return factory.SelectAll(session.Get<INHibernateService>(), ids, null).Cast<TDescriptor>().ToList();
        }

        private string WriteFile(string name, string text)
        {
            // Creates root on first use, and later calls do nothing; a file with the same name is
            // overwritten.
            Directory.CreateDirectory(root);
            var path = Path.Combine(root, name);
            // Written in code page 1251 to match the windows-1251 declaration that FnsReport and
            // IonRequest put in the XML header.
            File.WriteAllBytes(path, Encoding.GetEncoding(1251).GetBytes(text));
            return path;
        }

        /// <summary>
        /// Builds a minimal report: ИдФайл and КНД as given, КодНО taken from the fourth '_' part
        /// of idFile, the period, year and correction number, and a legal entity with the class INN
        /// and KPP. An idFile with fewer than four parts throws IndexOutOfRangeException.
        /// </summary>
        private static string FnsReport(string idFile, string knd, string formatVersion, string period, string year, string correction) =>
            "<?xml version=\"1.0\" encoding=\"windows-1251\"?>" +
            $"<Файл ИдФайл=\"{idFile}\" ВерсПрог=\"1.0\" ВерсФорм=\"{formatVersion}\">" +
            $"<Документ КНД=\"{knd}\" ДатаДок=\"20.04.2024\" Период=\"{period}\" ОтчетГод=\"{year}\" КодНО=\"{idFile.Split('_')[3]}\" НомКорр=\"{correction}\">" +
            $"<СвНП><НПЮЛ НаимОрг=\"ООО Ромашка\" ИННЮЛ=\"{Inn}\" КПП=\"{Kpp}\" /></СвНП></Документ></Файл>";

        /// <summary>
        /// Builds a request with a fixed file id, KND 1166101 and КодНО 7701; serviceCode goes into
        /// КодЗапр, and service is inserted unescaped as the body of ЗапрИнфУсл.
        /// </summary>
        private static string IonRequest(string serviceCode, string service) =>
            "<?xml version=\"1.0\" encoding=\"windows-1251\"?>" +
            "<Файл ИдФайл=\"IZ_ZAPR_7701_7701_7701234567770101001_20240420_F6\" ВерсПрог=\"1.0\" ВерсФорм=\"5.01\">" +
            "<Документ КНД=\"1166101\" ДатаДок=\"20.04.2024\" КодНО=\"7701\">" +
            $"<СвНП><НПЮЛ НаимОрг=\"ООО Ромашка\" ИННЮЛ=\"{Inn}\" КПП=\"{Kpp}\" /></СвНП>" +
            $"<ЗапрИнфУсл КодЗапр=\"{serviceCode}\">{service}</ЗапрИнфУсл></Документ></Файл>";
    }
}

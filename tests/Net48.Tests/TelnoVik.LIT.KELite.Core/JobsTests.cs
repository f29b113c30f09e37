/*
 * End-to-end xUnit tests that drive the KELite core's job queue against an in-process
 * ReportingServer. The constructor writes a core settings file under a per-instance temp folder,
 * configures the server with one account and its organization, builds the container and core, and
 * saves a matching Account. Each test queues jobs, or has a core queue them, and executes them
 * through Run with one fixed user decision for failures. It then checks job states, the DCs read
 * back through the core or a session, and what the server recorded in Received. Answer and
 * ReceiveJobs post a reply into a docflow and build the jobs that fetch it; Dispose tears
 * everything down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Kontur.KELite.Api.Client.V1.Docflows.POCOs;
using Newtonsoft.Json.Linq;
using RoboCore.V2.ObjectFactory;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.ContainerResolversConfigurators;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Base;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter;
using KE.API.Contacts.Model;
using TelnoVik.LIT.KELite.Core.Data.MNSReport;
using TelnoVik.LIT.KELite.Tools.Formats.Data;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.StatReport;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;
using TelnoVik.LIT.KELite.Core.Docflows.Models;
using TelnoVik.LIT.KELite.Core.Docflows.Receiving.Jobs.Docflow;
using TelnoVik.LIT.KELite.Core.Docflows.Receiving.Jobs.Docflow.JobCreation;
using TelnoVik.LIT.KELite.Core.Docflows.Receiving.Jobs.DocflowsList;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Service;
using TelnoVik.LIT.KELite.Core.Service.Accounts;
using TelnoVik.LIT.KELite.Core.Service.AutoProcessing.AutoExport;
using TelnoVik.LIT.KELite.Core.Service.AutoProcessing.AutoFns;
using TelnoVik.LIT.KELite.Core.Service.AutoProcessing.AutoIon;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.Licencing;
using TelnoVik.LIT.KELite.Core.Service.Manager;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.Service.Notification.Events.Job;
using TelnoVik.LIT.KELite.Core.Service.RichReporting;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Core.Tasks;
using TelnoVik.LIT.KELite.Core.Tasks.ErrorPresentations;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;
using TelnoVik.LIT.KELite.Tools.EventsNotifier;
using Xunit;
using CoreFile = TelnoVik.LIT.Core.File;

namespace Tests.KELiteCore
{
    /// <summary>The user's decision on each failed job, as the job window would give it.</summary>
    internal sealed class DecisionOfTheUser : JobDecisionMakerBase
    {
        /// <summary>
        /// The decision returned for every failed job, whatever the job or error, fixed for the
        /// lifetime of one worker run.
        /// </summary>
        private readonly JobProcessDecision decision;

        /// <summary>
        /// Run wraps a new instance around each decision it is given, so the decision can differ
        /// between runs in one test.
        /// </summary>
        public DecisionOfTheUser(JobProcessDecision decision) => this.decision = decision;

        /// <summary>
        /// Ignores both the job and the exception and always returns the decision given to the
        /// constructor.
        /// </summary>
        protected override JobProcessDecision MakeDecisionImpl(IJob failedJob, Exception error) => decision;
    }

    /// <summary>
    /// The queue of jobs of the core as the Reports sender builds it (its container on a settings file naming a temporary
    /// SQLite database), its jobs asking the reporting service's stand-in, signed in with the account's certificate.
    /// </summary>
    public class JobsTests : IDisposable
    {
        /// <summary>
        /// The organization's tax codes, used both in the server's account settings and in the
        /// local Account so the two sides agree.
        /// </summary>
        private const string Inn = "7701234567";
        private const string Kpp = "770101001";
        /// <summary>
        /// These ids are written into the server settings and into the local Account, so requests
        /// carrying them match the server's only configured account.
        /// </summary>
        private readonly Guid portalUserId = Guid.NewGuid();
        private readonly Guid abonentId = Guid.NewGuid();
        private readonly Guid userId = Guid.NewGuid();
        private readonly Guid organizationId = Guid.NewGuid();
        /// <summary>
        /// A fresh folder per test-class instance (xUnit creates one per test), holding config,
        /// data, logs, input files and the export folder; Dispose deletes it.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "kelite-jobs-" + Guid.NewGuid().ToString("N"));
        private readonly ReportingServer.ReportingServer service;
        private readonly JObject serviceSettings;
        private readonly Container container;
        private readonly IKELiteCore core;
        private readonly Account account;

        public JobsTests()
        {
            // The same certificate bytes serve twice: their thumbprint goes to the server as the
            // sign-in certificate, and the raw bytes become the Account's CertificateData.
            var certificate = Convert.FromBase64String(AccountCertificate);
            serviceSettings = new JObject
                {
                    ["accounts"] = new JArray(new JObject
                        {
                            ["portalUserId"] = portalUserId, ["abonentId"] = abonentId, ["userId"] = userId, ["groupName"] = "Бухгалтерия",
                            ["signInCertificates"] = new JArray(new X509Certificate2(certificate).Thumbprint),
                            ["organizations"] = new JArray(new JObject {["id"] = organizationId, ["inn"] = Inn, ["kpp"] = Kpp, ["fullName"] = "ООО Ромашка", ["isMainOrg"] = true})
                        })
                };
            // The server is created before the settings file is written, because its Root address
            // is embedded in that file as both service URLs.
            service = new ReportingServer.ReportingServer(serviceSettings, 0);
            var configuration = new ApplicationConfigurationLocation(Path.Combine(root, "Config"));
            var data = new ApplicationDataLocation(Path.Combine(root, "Data"));
            // The settings file must exist before KELiteCoreSettingsProvider is created; the
            // database file, AutoFns input folder and export folder all sit under root.
            File.WriteAllText(configuration.CoreSettingFile.GetPath(),
                              $@"<?xml version=""1.0"" encoding=""utf-8""?>
<KELiteCoreSettings>
  <MsSqlDbSetting><ServerType>MsSqlce</ServerType><DataSource>{Path.Combine(root, "Data", "KELite.sdf")}</DataSource></MsSqlDbSetting>
  <Services><ReportingUrl>{service.Root}</ReportingUrl><KELiteApiUrl>{service.Root}</KELiteApiUrl></Services>
  <Proxy><Mode>NoProxy</Mode></Proxy>
  <AutoFns><Enabled>true</Enabled><InputFolder>{Path.Combine(root, "AutoFns")}</InputFolder></AutoFns>
  <AutoExport><Folder>{Path.Combine(root, "Export")}</Folder></AutoExport>
</KELiteCoreSettings>");
            var settingsProvider = new KELiteCoreSettingsProvider(configuration, data);
            container = KELiteContainerConfigurator.Create(settingsProvider, configuration, data, new ApplicationLogsLocation(Path.Combine(root, "Logs")));
            // Runs before the core is resolved, against the database setting just read from the
            // file.
            UpdatesRunner.Run(null, true, settingsProvider.Settings.MsSqlDbSetting);
            // The core comes from a factory resolved from the container, not from the container
            // directly.
            core = container.Get<Func<IKELiteCore>>()();
            // Sets the client name and version reported by the core.
            core.AssignClientInfo("KELite.ReportsSender", "2.5.0.1");
            // The Account mirrors the server-side account: same portal user, abonent and user ids,
            // and the server's root as ServerName.
            account = new Account
                {
                    Title = "Бухгалтер", Login = "buh", ServerName = service.Root.ToString(), CertificateData = certificate,
                    PortalUserId = portalUserId, AbonentId = abonentId, UserId = userId
                };
            // The organization id, INN and KPP match the server settings; IsHead mirrors isMainOrg
            // there.
            account.AddOrganization(new Organization {OrganizationId = organizationId, Inn = Inn, Kpp = Kpp, Title = "ООО Ромашка", IsHead = true});
            // The committed session container persists the account before any test queues jobs for
            // it.
            using (var session = container.Get<ISessionContainerFactory>().GetSessionCommitedContainer())
                session.Get<INHibernateService>().SaveOrUpdate(account);
        }

        /// <summary>
        /// The container goes first so the core stops using the server before the server is
        /// disposed; the temp tree is removed last, recursively.
        /// </summary>
        public void Dispose()
        {
            container.Dispose();
            service.Dispose();
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }

        [Fact]
        public void DocflowsListJobReadsTheAccountsDocflowsMovesItsPackageMarkAndSendsItsMetrics()
        {
            // Seeds one stat-report docflow on the server and keeps its id to compare with what
            // the list job returns.
            var docflowId = SeedDocflow("stat-report", new DateTime(2024, 4, 20, 10, 0, 0, DateTimeKind.Utc));
            var metricsEventId = Guid.NewGuid();
            // The false flag and the metrics id are passed through; the metrics id reappears below
            // as the RequestId of the sent event.
            var job = new RequestDocflowsListJob(account, new[] {new RequestDocflowsListJobParameters(DCType.Stat)}, false, metricsEventId);

            var run = Run(JobProcessDecision.Cancel, job);

            // A list job's result is the list of docflows it read; exactly one is expected for the
            // single seeded docflow.
            var docflow = ((IList<KELiteDocflow>)run.Results[job]).Single();
            // DateTime equality compares ticks only, not Kind, so the UTC-converted send time
            // matches the Unspecified-kind literal with the same clock value.
            Assert.Equal(new object[] {docflowId, organizationId, DCType.Stat, new DateTime(2024, 4, 20, 10, 0, 0)},
                         new object[] {docflow.Id, docflow.OrganizationId, docflow.DCType, docflow.SendDateTime.ToUniversalTime()});
            Assert.Equal(JobState.ExecutedOK, job.State);
            Assert.Contains(job.GetLog(), line => line.EndsWith("на сервере 1 документооборотов"));
            // The list job stores the newest docflow's timestamp as the account's package mark for
            // Stat; the second request below starts from it.
            Assert.Equal(docflow.Timestamp, container.Get<IAccountPackageMarkService>().GetPackageMark(account, DCType.Stat));
            // Flush pushes buffered events to the server before Received["events"] is read;
            // without it the metric may not have arrived yet.
            container.Get<IReportingApiClientHolder>().Flush();
            var metric = service.Received["events"].Single(sent => (string)sent["Action"] == "DocflowsListReceived");
            // Count is 1 for one docflow, and RequestType is "FromDate".
            Assert.Equal(new object[] {metricsEventId.ToString(), 1L, "FromDate"},
                         new object[] {(string)metric["Variables"]["RequestId"]["Value"], (long)metric["Variables"]["Count"]["Value"], (string)metric["Variables"]["RequestType"]["Value"]});

            // Because the package mark now equals the seeded docflow's timestamp, a new list
            // request for Stat returns nothing.
            var next = new RequestDocflowsListJob(account, new[] {new RequestDocflowsListJobParameters(DCType.Stat)}, false, Guid.NewGuid());
            Assert.Empty((IList<KELiteDocflow>)Run(JobProcessDecision.Cancel, next).Results[next]);
        }

        [Fact]
        public void FailureLeftUndecidedStopsTheWorkUntilTheUserStartsItAgainAndASkippedJobLetsTheNextOnesRun()
        {
            // An account whose AbonentId is unknown to the server, so its list request is refused
            // while reusing the real certificate.
            var stranger = new Account {Title = "Чужой", ServerName = service.Root.ToString(), CertificateData = account.CertificateData, AbonentId = Guid.NewGuid()};
            var refused = new RequestDocflowsListJob(stranger, new[] {new RequestDocflowsListJobParameters(DCType.Stat)}, false, Guid.NewGuid());
            var next = new RequestDocflowsListJob(account, new[] {new RequestDocflowsListJobParameters(DCType.Stat)}, false, Guid.NewGuid());

            // With Undefined the worker leaves the failure to the user: the failed job waits for
            // corrections and the whole work is cancelled before the next job runs.
            var stopped = Run(JobProcessDecision.Undefined, refused, next);

            Assert.True(stopped.Completion.Cancelled);
            Assert.Equal(new[] {JobState.FailedUserCorrections, JobState.Unexecuted}, new[] {refused.State, next.State});
            // Both jobs stay queued, which is what lets the next Run resume them without adding
            // anything.
            Assert.True(core.JobQueueManager.HaveNotFinishedJobs);
            // The stored exception is turned into the title shown to the user for the refusal.
            Assert.StartsWith("Сервер не нашел запрошенного", container.Get<IJobErrorPresentationFactory>().Create(stopped.Errors[refused]).TitleMessage);

            // No jobs are added: Run restarts the worker on what is already queued, and Skip drops
            // the refused job so the next one executes.
            var again = Run(JobProcessDecision.Skip);

            Assert.False(again.Completion.Cancelled);
            Assert.Equal(new[] {JobState.Skipped, JobState.ExecutedOK}, new[] {refused.State, next.State});
            Assert.False(core.JobQueueManager.HaveNotFinishedJobs);
        }

        [Fact]
        public void DocflowThatFailsToBeReceivedIsKeptAsABadDocflowUntilItIsRemoved()
        {
            // A docflow built locally with a fresh id the server has never seen, so receiving it
            // fails with a not-found answer.
            var missing = new KELiteDocflow(new DocflowDTO {Id = Guid.NewGuid(), OrganizationId = organizationId, Type = "stat-report", SendDateTime = DateTime.UtcNow}, DCType.Stat);
            // Receive jobs come from the factory rather than a constructor, taking the account,
            // the docflow and a metrics id.
            var job = container.Get<IRequestKELiteDocflowJobFactory>().CreateJob(account, missing, Guid.NewGuid());

            var run = Run(JobProcessDecision.Skip, job);

            Assert.Equal(JobState.Skipped, job.State);
            Assert.StartsWith("Сервер не нашел запрошенного", container.Get<IJobErrorPresentationFactory>().Create(run.Errors[job]).TitleMessage);
            // The failed receive is recorded as a bad docflow carrying the docflow id,
            // organization, type and account, plus the exception text of each failed attempt.
            var badDC = core.BadDCCore.GetSuitable().Single();
            Assert.Equal(new object[] {missing.Id, organizationId, "stat-report", account.Id},
                         new object[] {badDC.DocumentCirculationId, badDC.OrgId, badDC.PackageInfoTypeMark.DCType, badDC.Account.Id});
            Assert.Contains("404", badDC.BadTransactionInfos.Single().ExceptionMessage);

            // Retrying queues a RetryRequestKELiteDocflowJob for the same docflow id without
            // running it.
            core.BadDCCore.RetryRequestPackage(badDC, Guid.NewGuid());
            Assert.Contains(core.JobQueueManager.GetJobs(), queued => queued is RetryRequestKELiteDocflowJob retry && retry.DocflowId == missing.Id);
            // Removing by id takes the entry out of GetSuitable.
            core.BadDCCore.Remove(badDC.Id);
            Assert.Empty(core.BadDCCore.GetSuitable());
        }

        [Fact]
        public void SendJobSendsTheDocflowToTheServiceAndReceiveJobsBringItsAnswerBackWithTheStatusMovingAndTheJobKept()
        {
            // A stat-report DC with one document, saved before a send job is created for it.
            var dc = new StatReportDC {Organization = account.Organizations.Single()};
            dc.AddDocument(new StatReportDocument
                {
                    FileName = "stat.xml", Content = Encoding.UTF8.GetBytes("<Отчет />"), Gfv = 461001, Okud = "0601013", PeriodCode = 1,
                    BeginPeriod = new DateTime(2024, 1, 1), EndPeriod = new DateTime(2024, 1, 31)
                });
            using (var session = container.Get<ISessionContainerFactory>().GetSessionCommitedContainer())
                session.Get<INHibernateService>().SaveOrUpdate(dc);
            var changes = new JobChanges();
            // Collects every distinct state the jobs pass through, as announced on the
            // notification bus.
            container.Get<INotificationBus>().ForEvent<JobChangedEvent>().Subscribe(changes);
            var statCore = core.GetDCCore(DCType.Stat);

            // CreateSendJobs queues the jobs itself, so Run is called with no jobs and just
            // executes the queue.
            var send = statCore.CreateSendJobs(new IDC[] {dc}, false).Single();
            Run(JobProcessDecision.Cancel);

            Assert.Equal(StatReportDCStatus.Sent, ((StatReportDC)core.DCCommonCore.GetDC(dc.Id)).StatusEnum);
            // The server recorded the docflow under the DC's own id with the stat-report kind.
            Assert.Equal("stat-report", (string)service.Received["docflows"].Single(sent => (Guid)sent["id"] == dc.Id)["kelite-type"]);
            Job kept;
            // Reloading the job by id from a fresh session shows its state and log as persisted,
            // not as held in memory.
            using (var session = container.Get<ISessionContainerFactory>().GetSessionContainer())
                kept = session.Get<INHibernateService>().Get<Job>(send.Id);
            Assert.Equal(JobState.ExecutedOK, kept.State);
            // Dropping the first 20 characters of each log line leaves only the message text, in
            // the order the job wrote it.
            Assert.Equal(new[] {"Добавлено в очередь", "Выполняется", "Обработка полученного", "Отправлено", "Выполнено"}, kept.GetLog().Select(line => line.Substring(20)).ToArray());
            // JobChanges records a state only when it differs from the previous one, so repeated
            // notifications for one state show once.
            Assert.Equal(new List<JobState> {JobState.Executing, JobState.Processing, JobState.ExecutedOK}, changes.States);

            // Posts the regulator's positive protocol into the docflow; the receive jobs built
            // next download it.
            Answer("stat", dc.Id, "urn:transaction:statreport-protocol-positive", "urn:document:statreport-protocol-positive", "Протокол: отчет принят");
            var receive = ReceiveJobs(statCore);
            // The receive job's result is the DC it updated, checked by id below.
            var received = Run(JobProcessDecision.Cancel, receive);

            using (var session = container.Get<ISessionContainerFactory>().GetSessionContainer())
            {
                // Read from a new session so the status and the protocol document come from the
                // database.
                var answered = session.Get<INHibernateService>().Get<StatReportDC>(dc.Id);
                Assert.Equal(StatReportDCStatus.Processed, answered.StatusEnum);
                Assert.Equal("Протокол: отчет принят", Encoding.UTF8.GetString(answered.FindDocument<StatReportProtocolPositiveDocument>().GetContent()));
            }
            Assert.Equal(dc.Id, ((DC)received.Results[receive.Single()]).Id);
            Assert.Equal(JobState.ExecutedOK, receive.Single().State);
        }

        [Fact]
        public void FnsReportIsCheckedAndSentThroughTheQueueAndTheInspectionsReceiptAndItsPrintedFormAreReceived()
        {
            // The operator name set here is stamped on the DC when it is sent, as asserted after
            // the send.
            container.Get<IOperatorsSettingsProvider>().Settings.CurrentOperator = "Иванова";
            // Creates the FNS report DC from a written file; the out parameter returns the added
            // DC.
            core.GetDCCore<IFnsCore>().CreateDCFromFile(Params(WriteFile("NO_NDS_7701_7702_7701234567770101001_20240420_A1B2.xml", FnsReport(Inn, Kpp))), out var added);
            var fnsCore = core.GetDCCore(DCType.Fns);
            // The check job must finish before sending: the DC reaches ReadyToSend only through
            // it.
            fnsCore.CreateCheckJob(added);
            Run(JobProcessDecision.Cancel);
            Assert.Equal(Fns534ReportDCStatus.ReadyToSend, ((IFns534ReportDC)core.DCCommonCore.GetDC(added.Id)).Fns534Status);

            fnsCore.CreateSendJobs(new[] {core.DCCommonCore.GetDC(added.Id)}, false);
            Run(JobProcessDecision.Cancel);

            var sent = (IFns534ReportDC)core.DCCommonCore.GetDC(added.Id);
            Assert.Equal(new object[] {Fns534ReportDCStatus.Sending, "Иванова"}, new object[] {sent.Fns534Status, sent.OperatorName});
            var docflow = service.Received["docflows"].Single(d => (Guid)d["id"] == added.Id);
            // The sent docflow's first transaction carries exactly one document, the report
            // itself.
            Assert.Equal(new[] {"urn:document:fns534-report"}, docflow["transactions"][0]["documents"].Select(d => (string)d["type"]).ToArray());
            // A receipt transaction posted into the FNS docflow; receiving it moves the DC to
            // Sent_WorkingOut and attaches the receipt text.
            Answer("fns", added.Id, "urn:transaction:report534-receipt-report-cu", "urn:document:report534-receipt", "Извещение о получении");
            var receive = ReceiveJobs(fnsCore);
            Run(JobProcessDecision.Cancel, receive);

            var delivered = (Fns534ReportDC)core.DCCommonCore.GetDC(added.Id);
            Assert.Equal(Fns534ReportDCStatus.Sent_WorkingOut, delivered.Fns534Status);
            Assert.Equal("Извещение о получении", Encoding.UTF8.GetString(delivered.FindDocument<DeliveryNotificationDocument>().GetContent()));
            Assert.Single(delivered.Documents.OfType<Report>());
            // Alongside the receipt, the received DC holds exactly one Report and a provider
            // protocol with this description.
            Assert.Equal("Результат проверки спецоператора", delivered.FindDocument<ProviderProtocol>().Description);

            // Queues the printed-form request; once the form is received, a further call creates
            // no jobs.
            fnsCore.CreateRequestPrintedFormJobs(delivered);
            Run(JobProcessDecision.Cancel);
            var printed = core.DCCommonCore.GetDC(added.Id);
            Assert.Equal(PrintFormStatus.Received, DCViewDescriptorFactory.Create(printed).PrintStatus);
            Assert.StartsWith("%PDF", Encoding.ASCII.GetString(((DC)printed).FindDocument<PrintedFormDocument>().GetContent()));
            Assert.Empty(fnsCore.CreateRequestPrintedFormJobs(printed));
        }

        [Fact]
        public void LetterWithAnAttachmentIsSentThroughTheQueueAndTheOfficesAnswerComesAsAnIncomingLetterAnsweringIt()
        {
            // The tax office the letter goes to; its contact id comes back as the sender of the
            // answer.
            var office = new LetterContact("7701", "ИФНС России № 1 по г. Москве", ContactCapability.Enabled);
            // The attachment is sent as a second document after the letter body in the same
            // transaction.
            var scan = DocumentProxyFactory.Create(Guid.NewGuid(), Encoding.UTF8.GetBytes("%PDF-1.4 скан"), "scan.pdf");
            var letter = core.GetDCCore<LetterCore>().CreateDC(new FnsLetterData(null, office, null, "Сверка", "Прошу провести сверку", new[] {scan}, account.Organizations.Single()));
            var letterCore = core.GetDCCore(DCType.Letter);

            letterCore.CreateSendJobs(new IDC[] {letter}, false);
            Run(JobProcessDecision.Cancel);

            Assert.Equal(LetterDCStatuses.Sended, core.DCCommonCore.GetDC(letter.Id).UIStatus);
            var sent = service.Received["docflows"].Single(d => (Guid)d["id"] == letter.Id);
            Assert.Equal(new[] {"urn:document:letter", "urn:document:letter-attachment"}, sent["transactions"][0]["documents"].Select(d => (string)d["type"]).ToArray());
            // Answer returns the transaction id, and the incoming letter's DC is looked up by that
            // same id.
            var answerId = Answer("letter", letter.Id, "urn:transaction:letter", "urn:document:letter", "Сверка проведена");
            Run(JobProcessDecision.Cancel, ReceiveJobs(letterCore));

            var answer = (LetterDC)core.DCCommonCore.GetDC(answerId);
            // The incoming letter is linked to the sent one through ParentDCId and can be replied
            // to.
            Assert.Equal(new object[] {letter.Id, true, "7701", "Сверка проведена"},
                         new object[] {answer.ParentDCId, answer.CanReply, answer.Sender.ContactId, answer.LetterDocument.GetText()});
        }

        [Fact]
        public void AutoExportAutoFnsAndAutoIonStayBehindTheLicence()
        {
            // The licence the container provides; every automatic feature below is checked against
            // it.
            var licence = container.Get<ILicenceInfoProvider>().GetLicenceInfo();
            var settings = container.Get<IKELiteCoreSettings>();

            Assert.True(settings.AutoFns.Enabled);
            // Enabled in the settings file is not enough: IsEnabled also consults the licence and
            // returns false here.
            Assert.False(new AutoFnsCoreSettings(settings.AutoFns).IsEnabled(licence));
            Assert.False(new AutoIonCoreSettings(new AutoIonSettings {Enabled = true, InputFolder = root}).IsEnabled(licence));
            var document = new Document {FileName = "report.xml", Content = Encoding.UTF8.GetBytes("<Файл />")};
            // Exporting without the licence throws before anything is written, so the export
            // folder is never created.
            var refused = Assert.Throws<InvalidOperationException>(() => container.Get<IDocumentExporter>().Export(document));
            Assert.Contains("лицензию", refused.Message);
            Assert.False(Directory.Exists(Path.Combine(root, "Export")));
        }

        [Fact]
        public void ReportFilesAreAddedThroughTheWrappingAndABadFileGetsTheWarningOrErrorOfAdding()
        {
            // A report for the account's own organization, one for an organization the account
            // lacks, and a plain text file.
            var report = WriteFile("NO_NDS_7701_7702_7701234567770101001_20240420_A1B2.xml", FnsReport("7701234567", "770101001"));
            var otherOrganization = WriteFile("NO_NDS_7701_7702_7702000000770201001_20240420_B2C3.xml", FnsReport("7702000000", "770201001"));
            var notAReport = WriteFile("notes.txt", "не отчет");
            // The analyzer returns one entry per file, in the order given, with the guessed DC
            // type and the form name.
            var analyzed = container.Get<IFilesAnalyzer>().Analyze(new[] {report, otherOrganization, notAReport}.Select(path => new CoreFile(path)));
            Assert.Equal(new[] {PossibleDCType.Fns2016Report, PossibleDCType.Fns2016Report, PossibleDCType.Unable},
                         analyzed.Values.Select(properties => properties.PossibleDCType).ToArray());
            Assert.StartsWith("Налоговая декларация по налогу на добавленную стоимость", analyzed.Values.First().FormName);
            var wrapper = container.Get<IAddFnsReportDCWrapper>();
            var fnsCore = core.GetDCCore<IFnsCore>();
            IFns534ReportDC added = null;

            // The first file adds without a warning and the DC is bound to the account's
            // organization; the message is passed for the case the wrapper needs it.
            wrapper.CreateSafely(() => fnsCore.CreateDCFromFile(Params(report), out added), "Отчет будет отправлен позже.");
            Assert.Equal(account.Organizations.Single().Id, core.DCCommonCore.GetDC(added.Id).Organization.Id);

            // The other organization's report is rejected with a warning whose organization
            // parameter is INN and KPP joined by a hyphen.
            var warning = Assert.Throws<AddDocumentWarningException>(() => wrapper.CreateSafely(() => fnsCore.CreateDCFromFile(Params(otherOrganization), out added), null));
            Assert.Equal(new object[] {DCType.Fns, AddDocumentWarningType.InvalidOrganization, "7702000000-770201001"},
                         new object[] {warning.DCType, warning.WarningType, warning.FindParam<string>(AdditionExceptionParams.OrganizationKey)});
            // After the warning, added still refers to the earlier DC, which is still found.
            Assert.NotNull(core.DCCommonCore.FindDC(added.Id));
            // A file that is not a report raises an error with its own message instead of a
            // warning.
            var error = Assert.Throws<AddDocumentErrorException>(() => wrapper.CreateSafely(() => fnsCore.CreateDCFromFile(Params(notAReport), out added), null));
            Assert.Equal("Файл не является отчетом в ФНС.", error.Message);
            // The stat wrapper turns a missing file into an AddDocumentErrorException, keeping the
            // FileNotFoundException as the inner exception.
            var noFile = Assert.Throws<AddDocumentErrorException>(() => container.Get<IAddStatDCWrapper>().CreateSafely(() => File.ReadAllBytes(Path.Combine(root, "absent.xml"))));
            Assert.Equal(new object[] {"Не удалось добавить отчет в Росстат.", typeof(FileNotFoundException)}, new object[] {noFile.Message, noFile.InnerException.GetType()});
        }

        /// <summary>The answer the service's regulator gives in the docflow: a transaction (its id returned) with one document of the text.</summary>
        private Guid Answer(string rel, Guid docflowId, string transactionType, string documentType, string text)
        {
            // The document body is uploaded first under its own content id, and the transaction
            // then points to it through content-link.
            var contentId = Guid.NewGuid();
            var transactionId = Guid.NewGuid();
            Post("PUT", "api/contents/" + contentId.ToString("N"), Encoding.UTF8.GetBytes(text));
            // The docflow address joins the abonent id and the docflow id, both in N format, after
            // the kind given as rel.
            Post("POST", $"api/v2/{rel}/docflows/{abonentId:N}-{docflowId:N}/transactions", Encoding.UTF8.GetBytes(new JObject
                {
                    ["id"] = transactionId, ["type"] = transactionType,
                    ["documents"] = new JArray(new JObject
                        {
                            ["id"] = Guid.NewGuid(), ["type"] = documentType, ["filename"] = "answer.txt", ["content-type"] = "text/plain",
                            ["content-link"] = new JObject {["href"] = new Uri(service.Root, "api/contents/" + contentId.ToString("N")).ToString()}
                        })
                }.ToString()));
            return transactionId;
        }

        /// <summary>The jobs that receive each docflow of the kind the account's list names (the list asked for through the queue).</summary>
        private IJob[] ReceiveJobs(IDCCore dcCore)
        {
            // Asks the core to fetch the account's docflow list; this only queues a list job,
            // found by type on the next line.
            dcCore.RetrieveLog(account, false);
            // Single requires exactly one list job to be in the queue at this point.
            var list = (RequestDocflowsListJobBase)core.JobQueueManager.GetJobs().Single(job => job is RequestDocflowsListJobBase);
            // Runs the queued list job; its result is the list of docflows the server reports for
            // that kind.
            var listed = (IList<KELiteDocflow>)Run(JobProcessDecision.Cancel).Results[list];
            // Receive jobs reuse the list job's metrics id, so they belong to the same request;
            // they are returned unqueued, for the caller to Run.
            return listed.Select(docflow => (IJob)container.Get<IRequestKELiteDocflowJobFactory>().CreateJob(account, docflow, list.MetricsEventId)).ToArray();
        }

        private void Post(string method, string path, byte[] body)
        {
            // Sends the body with the given method and content type straight to the server,
            // outside the core.
            var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(new Uri(service.Root, path));
            request.Method = method;
            request.ContentType = "application/json";
            using (var stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);
            // GetResponse throws a WebException for an error status; otherwise the response is
            // disposed unread.
            using (request.GetResponse())
            {
            }
        }

        /// <summary>
        /// Wraps a file path as the main document, with null and an empty array for the other two
        /// parameters.
        /// </summary>
        private static FnsDCCreationParams Params(string path) => new FnsDCCreationParams(new FileDocumentProxy(path), null, new IFileDocumentProxy[0]);

        /// <summary>
        /// Returns the seeded docflow's id so the test can match the list job's result against it.
        /// </summary>
        private Guid SeedDocflow(string kind, DateTime sent)
        {
            var id = Guid.NewGuid();
            ((JArray)serviceSettings["docflows"]).Add(new JObject
                {
                    ["id"] = id, ["type"] = "urn:docflow:" + kind, ["abonent-id"] = abonentId, ["user-id"] = userId, ["organization-id"] = organizationId,
                    ["kelite-type"] = kind, ["send-date"] = sent, ["last-change-date"] = sent,
                    ["transactions"] = new JArray(new JObject {["id"] = Guid.NewGuid(), ["type"] = "urn:transaction:report", ["creation-date"] = sent, ["documents"] = new JArray()})
                });
            return id;
        }

        /// <summary>
        /// Returns the result of each job that completed, the exception of each job that failed,
        /// and the completion arguments; a job reported twice keeps its last entry.
        /// </summary>
        private (Dictionary<IJob, object> Results, Dictionary<IJob, Exception> Errors, WorkCompletionEventArgs Completion) Run(JobProcessDecision decision, params IJob[] jobs)
        {
            WorkCompletionEventArgs completion = null;
            var worker = core.JobBackgroundWorker;
            var results = new Dictionary<IJob, object>();
            var errors = new Dictionary<IJob, Exception>();
            // Set by WorkCompleted, which fires once the worker stops, whether it finished or was
            // cancelled.
            var done = new ManualResetEventSlim();
            Action<IJob, JobIndexCount, object> completed = (job, indexCount, result) => results[job] = result;
            Action<IJob, Exception, JobProcessDecision> failed = (job, error, made) => errors[job] = error;
            Action<WorkCompletionEventArgs> workCompleted = args =>
                {
                    completion = args;
                    done.Set();
                };
            worker.JobExecutionCompleted += completed;
            worker.JobFailedAndUserMadeDecision += failed;
            worker.WorkCompleted += workCompleted;
            try
            {
                // Jobs already in the queue run as well, which is how calls with no jobs execute
                // what a core queued or what a stopped run left behind.
                core.JobQueueManager.AddJobs(jobs);
                worker.Run(new DecisionOfTheUser(decision));
                // Fails the test if the worker has not completed within 60 seconds.
                Assert.True(done.Wait(TimeSpan.FromSeconds(60)));
            }
            finally
            {
                // Unsubscribing in finally keeps handlers from one run from filling the
                // dictionaries of later runs.
                worker.JobExecutionCompleted -= completed;
                worker.JobFailedAndUserMadeDecision -= failed;
                worker.WorkCompleted -= workCompleted;
            }
            return (results, errors, completion);
        }

        private string WriteFile(string name, string text)
        {
            Directory.CreateDirectory(root);
            var path = Path.Combine(root, name);
            // Encoded in code page 1251 to match the windows-1251 declaration FnsReport writes
            // into its XML.
            File.WriteAllBytes(path, Encoding.GetEncoding(1251).GetBytes(text));
            return path;
        }

        /// <summary>
        /// The file id attribute embeds INN and KPP after the fixed prefix, and the same pair
        /// appears in the taxpayer element the organization is matched by.
        /// </summary>
        internal static string FnsReport(string inn, string kpp) =>
            "<?xml version=\"1.0\" encoding=\"windows-1251\"?>" +
            $"<Файл ИдФайл=\"NO_NDS_7701_7702_{inn}{kpp}_20240420_A1B2\" ВерсПрог=\"1.0\" ВерсФорм=\"5.08\">" +
            "<Документ КНД=\"1151001\" ДатаДок=\"20.04.2024\" Период=\"21\" ОтчетГод=\"2024\" КодНО=\"7702\" НомКорр=\"0\">" +
            $"<СвНП><НПЮЛ НаимОрг=\"ООО Ромашка\" ИННЮЛ=\"{inn}\" КПП=\"{kpp}\" /></СвНП></Документ></Файл>";

        private sealed class JobChanges : IEventSubscriber<JobChangedEvent>
        {
            /// <summary>
            /// Read by the test after the run.
            /// </summary>
            public List<JobState> States { get; } = new List<JobState>();

            public void OnEvent(JobChangedEvent anEvent)
            {
                // The lock serializes concurrent calls; Count == 0 ensures the first state is
                // recorded even if it equals the enum default that LastOrDefault returns for an
                // empty list.
                lock (States)
                    if (States.LastOrDefault() != anEvent.Job.State || States.Count == 0)
                        States.Add(anEvent.Job.State);
            }
        }

        /// <summary>The account's certificate with its private key (a test one, without a password), as the service signs it in by.</summary>
        internal const string AccountCertificate =
            "MIIJWQIBAzCCCR8GCSqGSIb3DQEHAaCCCRAEggkMMIIJCDCCA78GCSqGSIb3DQEHBqCCA7AwggOsAgEAMIIDpQYJKoZIhvcNAQcBMBwGCiqGSIb3DQEMAQMwDgQI7kb2s+OYOJsCAggAgIIDeKZV6y" +
            "Fxip431HbtcSQPGwJneCHKX1U9w+y7bc//LcjPF1eVvU3yuZmp1k/kAi31oBPSwxCtpy2OASWT3cTiVJlGEOL3yAbT1e2CZhXCv26oHlecTYYrSFGBdIq84LTOWZE7gTLMpr657faHB5dI0So4AYWz" +
            "PsJePWSyt4qNofjKGV8DDwDVwQKwM/B29mLja95mGuZd8VXFxNrF0lwPRb/txUQ6DyvHBU+20IXi/OAJ5raXR7vmN682NYxaCIgQs0HGG/ufg7QcxyJjzic3m/vablfM9/ovDeLyBMYLldx9+QENnZ" +
            "GdrYbbNr15UfBNEw4l+OQWN1fIYIit3p58wf+BPMnbhy6YiFjDKoP3K7cQLPAr/A3uwfceSGYFerkgSS2/VW/spyMbylyGxgewu19xAb1usUqzlPwOwrHKtjWB/WRe34YTl1Pd6Lm5y4hhjfXZRYgF" +
            "egsvfurnA2k/UHlItL6k55HG+EWYV5amxXrFgp1K2oC+emdKibuV9edeDVATyGkCpDHh1tleZCmn7N09Yfpr6E/hIGkl+1D5x6/sTg9D0+F61JbtNg0tdYBGhzA7dDnlq6MNveRNz7OnElFjj0FWQN" +
            "kZ73wsQ3X1uMngM2kBLEuLKf+OoBV0IKDH6s+ITxMzA6D9i79c3bDNw+B51VnCCWeEIdxB4D6o4jDCcmerHBzN3k1R/AJrqwX1swe7eP7fHiFz2xUldXVcHjxqN6OaZLJCmRU+waxscHduyU65Kw0k" +
            "jk10+XK84JeDtxvrjtrqCd1KRygaF6EPQcjcWSOGsaRZsr9WjA6pqKbvmBj7EBp9lfNbr2I3uAQv6fesy8i2qmcEV1vj/dYoES7POTDJEDQNy43QxD4tb59kUau1J3jAnH7QVkaM2Fnsrm/Bfc+t6A" +
            "KXnoeOcX/gZosj84mGKhQRgqMZvUpQapS7ZnQxbsYWG1zZDXaOgHnyOagCGynpcqcEDmRtVU9rzHGo3PVABLs2Jkl0xCGVa41+KU2CQM33sTZnX1iBsqYcuZmZxodFXQIYjNm3HToOJIjSv8s/RLyp" +
            "uSLSKch01qFv/HfPNcSI7qddHYokNn52WsbqRImboVxf9klmZFxpVPnTSiCYsZqvExabscgX58b1s9pTaRMEEVWjeQHzztUCNXU+71D7NvWll6B7jXyfkr8+N9vSpBIHuTCCBUEGCSqGSIb3DQEHAa" +
            "CCBTIEggUuMIIFKjCCBSYGCyqGSIb3DQEMCgECoIIE7jCCBOowHAYKKoZIhvcNAQwBAzAOBAiQ2xXXqvdnSgICCAAEggTI1erbsVOKQ1h6XswdE7vxPvuCYUGm1eJWhMnZe9V4yN4lMp3eRc2Sa7cM" +
            "uGY7j1hmJfn9HUz2JVz+ibmOKJII1wp82M0vJkYupUZITKiKMnfrHvGCbfY+1IbLqbyPPMmePGi13MG5ywJsOJNtfJEb1/3fTG2tH2gdej6XFBGjhE//wBsjGmdYYCekXVtkgWU2N/VFfHLiPwrc2j" +
            "02l76pcAjX5s24DCadhiN3QqvKFhIVXMciTO9Ji5pQlt6aMeLFiF6V2VBHEs0rrTAye0Q2GuwTf1K4ijUE7jIyKgveho53JNmvR/tuGgmSQMEZ/B1bpizd92E3ylkiOBmdH/tjaMAm48Rtp8gETQ+u" +
            "0Jitjaj5AUNrVm9ITIkrxj83/eSt9mv7agpu6ZhaPrQft01jCVHcWErevyDz/082jmLlaqKJAeIgGmC1cvCyA1AndHXJ4vCmx6vKENRl1Gfbjp1xsz0P3DN/n9YdkCXH6TyakIdGl6hxeMcUG9TIWT" +
            "7xVpROsB0N7lQYSyZDO5GW83n0knNAtPN9h6Q8p4bdDDV4h6fMiK5LC3edNIpCzFM7PDSVZPqHn0Ka9Jl2DTnpNZo5mv8NeAo2+7gAwQauQBXXGD8XCtOGm1kh7/3phrrfdGVi/0wXYCDosoHBkaE2" +
            "mwyjraDaxckeic7D6j+0qBN0SvoEBiAKIf6cz3GF+18WXnGjuX8ditbcxrvivYh10YLvNRjuaI1izxPIUq9X1D6BSy0O2CkjyiSKiyCHAquKffDT5niYQ41CXnXEkC/IFAz9kJ6zAa3hVCnMAeI3K5" +
            "V/JPAEvxmhBLCn3eGo5wzhuGfmAWBZKN28A72nxrkSBPGWyEe+qsbu0DP9zAWWBnBctTmlTvZ2/OnGTbtg6ei1eIJAHi4mGW2G10aM1uAl/DqspRQxutgCng2Kin9sjVbCChTxQRydS2LZ+BSEBvYd" +
            "GYAClotTTgeDU717wvkR5LkQhigLGNPrUgZOJ1Op1HB+jHDW/yG59Qe0if1fnqgR9zr8O4EQEk8D5VtM01PZgG0GueS5LWMFgGaJ5CF6xZtyueKU6GTiVoP4jO8dR8v4GQylVKqo1CcLBIZXFoBED7" +
            "zy6UWYsJtFudu7EzdvdwKzi9x3JYwdqtYEpnyIClc8uq3IUlTTzxf8eatM+aC3sit8x4UKYpf7akona5OpkyY7Ds4dk96MZH15GMtIfPrpq2kFxIhNZ33huHgm23af2wJ28M8QfKwYbuJ3ESZMYAOs" +
            "EM3E7vP/DwClJhaC+y4AFIGNq456Y0fCLcsMNPyDUK7z7r1QZevtnvBhuYr20x8wdvQO6P2oIU4wwPr9nXfehpkiatvffsLaCif+LUkEQ3/IKuEgULpO7OT9TkaoxZYEtvxoGx24kFLuudp32cqe/m" +
            "rah6EjtmCVxBoGj8i568bJ8kkfgzb8SyaVNXwZy/yodJBNCvNF053Bj3FQ9Z/yMCdlBm77HZYvOQ6LTh64/qFO/TUtgdb1T9wnlBSeHwNlN2V7AFzhPSU9pURz1VjObYxY8s+mX3cZGbMV4j5xtqyy" +
            "5elbcvL9PR97aPWouiBcf2ZGL/3gOCM/m2p6D3g3GWbcVHTOhP8Tz359Y8z0Qla8R+WMzq+29L0PMSUwIwYJKoZIhvcNAQkVMRYEFJOM0xB6WRSjdbWS2QPdrVwFoy9GMDEwITAJBgUrDgMCGgUABB" +
            "QyUD/gd1/u+hmGdzo8IujLhd8zuQQItUEcxvOi3eICAggA";
    }
}

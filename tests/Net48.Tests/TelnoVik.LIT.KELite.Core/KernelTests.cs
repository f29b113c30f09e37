/*
 * Tests the core as the program's container builds it, on a fresh folder tree under the temp
 * directory. The constructor writes a core settings XML that names a local database file and the
 * loopback server's URL as the reporting service. It then builds the container from a settings
 * provider over the config and data locations, and prepares the database before any test runs.
 * Each test resolves what it needs from that container: the core factory, session containers, the
 * notification bus, the metrics sender or the reporting client holder. The loopback server records
 * every request, so the metric tests can inspect the JSON the client posted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using NHibernate.Mapping.ByCode.Conformist;
using Newtonsoft.Json.Linq;
using Reporting.Api.Models.Info.Event;
using RoboCore.V2.ObjectFactory;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.ContainerResolversConfigurators;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.Metrics;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC;
using TelnoVik.LIT.KELite.Core.Service.RichReporting;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;
using TelnoVik.LIT.KELite.Tools.EventsNotifier;
using Tests.KonturKELiteApiClientV1;
using Xunit;
using static TelnoVik.LIT.KELite.Core.Service.Metrics.MetricsConstant;

namespace Tests.KELiteCore
{
    /// <summary>A docflow kind of the kernel tests, mapped on the core's base model as the program's kinds are.</summary>
    public class KernelTestDC : DC
    {
        /// <summary>
        /// The archive test compares the event descriptor's type with this Stat value. The UI
        /// status is fixed, so no stored state changes it.
        /// </summary>
        public override DCType DCType => DCType.Stat;
        public override DCUIStatus UIStatus => CommonDCUIStatuses.New;
    }

    /// <summary>
    /// Gives this subclass the class name as its discriminator value, so its rows can be told apart
    /// from the other docflow kinds mapped on DC.
    /// </summary>
    public class KernelTestDCMapping : SubclassMapping<KernelTestDC>
    {
        public KernelTestDCMapping() => DiscriminatorValue(nameof(KernelTestDC));
    }

    /// <summary>
    /// The core as the Reports sender builds it: the program's container set up on its folders, the settings read from
    /// KELiteCore.settings.xml there, the database the settings name (a temporary SQLite file) prepared first.
    /// </summary>
    public class KernelTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance gives each test its own root, because xUnit builds a new class
        /// instance for every test. Dispose deletes the whole tree.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "kelite-kernel-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Its Root becomes ReportingUrl in the settings file, so the metrics client posts to this
        /// in-process server.
        /// </summary>
        private readonly LoopbackServer reportingService = new LoopbackServer();
        private readonly IApplicationConfigurationLocation configuration;
        private readonly IApplicationDataLocation data;
        private readonly Container container;

        public KernelTests()
        {
            configuration = new ApplicationConfigurationLocation(Path.Combine(root, "Config"));
            data = new ApplicationDataLocation(Path.Combine(root, "Data"));
            // The file is written before the provider below is built. The reread assertions in the
            // first test show the provider takes its values from it.
            // FssCertificatesAutoAssignEnabled is set true here so that test can check the flag
            // survives a save.
            File.WriteAllText(configuration.CoreSettingFile.GetPath(),
                              $@"<?xml version=""1.0"" encoding=""utf-8""?>
<KELiteCoreSettings>
  <MsSqlDbSetting><ServerType>MsSqlce</ServerType><DataSource>{Path.Combine(root, "Data", "KELite.sdf")}</DataSource></MsSqlDbSetting>
  <Services><ReportingUrl>{reportingService.Root}</ReportingUrl></Services>
  <Proxy><Mode>NoProxy</Mode></Proxy>
  <FssCertificatesAutoAssignEnabled>true</FssCertificatesAutoAssignEnabled>
</KELiteCoreSettings>");
            var settingsProvider = new KELiteCoreSettingsProvider(configuration, data);
            // Logs also go under root, so Dispose removes everything the container wrote.
            container = KELiteContainerConfigurator.Create(settingsProvider, configuration, data, new ApplicationLogsLocation(Path.Combine(root, "Logs")));
            // Prepares the database named by MsSqlDbSetting before the tests save accounts and
            // docflows through sessions.
            UpdatesRunner.Run(null, true, settingsProvider.Settings.MsSqlDbSetting);
        }

        /// <summary>
        /// The container is disposed first, then the server, then root is deleted, so the services
        /// the container built are released before their files go.
        /// </summary>
        public void Dispose()
        {
            container.Dispose();
            reportingService.Dispose();
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }

        [Fact]
        public void CoreIsBuiltThroughTheContainerOnTheSettingsFileWhichIsWrittenBack()
        {
            // The account has exactly one head organization. The test later calls Single on the
            // active accounts, which depends on this fresh database holding no other account.
            var account = new Account {Title = "Бухгалтер", Login = "buh", ServerName = "kelite.local"};
            account.AddOrganization(new Organization {OrganizationId = Guid.NewGuid(), Inn = "7701234567", Kpp = "770101001", Title = "Ромашка", IsHead = true});
            using (var session = container.Get<ISessionContainerFactory>().GetSessionCommitedContainer())
                session.Get<INHibernateService>().SaveOrUpdate(account);

            // The container hands out a factory delegate, and calling it yields the core.
            var core = container.Get<Func<IKELiteCore>>()();
            core.AssignClientInfo("KELite.ReportsSender", "2.5.0.1");

            Assert.Equal(new Version(2, 5, 0, 1), core.ClientVersion);
            Assert.Equal("Ромашка", core.AccountCore.GetActiveAccounts().Single().GetHeadOrganization().Title);
            var settingsProvider = container.Get<IKELiteCoreSettingsProvider>();
            Assert.True(settingsProvider.Settings.FssCertificatesAutoAssignEnabled);
            // The settings XML gave no file storage location, yet it equals the data location's
            // FileStorageDirectory, so the provider fills it from that location.
            Assert.Equal(data.FileStorageDirectory.ToString(), settingsProvider.Settings.FileStorageSettings.Location);
            settingsProvider.Settings.KELiteAllowToDeleteLocalDC = true;
            settingsProvider.Save();

            // A second provider over the same locations reads the saved file back. The changed
            // flag is there, and the values written in the constructor are kept: the database
            // path, and the URL via the Uri's ToString.
            var reread = new KELiteCoreSettingsProvider(configuration, data).Settings;
            Assert.True(reread.KELiteAllowToDeleteLocalDC);
            Assert.True(reread.FssCertificatesAutoAssignEnabled);
            Assert.Equal(Path.Combine(root, "Data", "KELite.sdf"), reread.MsSqlDbSetting.DataSource);
            Assert.Equal(reportingService.Root.ToString(), reread.Services.ReportingUrl);
        }

        [Fact]
        public void ArchivingADocflowReachesItsSubscribersOnTheBus()
        {
            // The docflow is committed first, so the core can find it by Id when archiving it.
            var dc = new KernelTestDC();
            using (var session = container.Get<ISessionContainerFactory>().GetSessionCommitedContainer())
                session.Get<INHibernateService>().SaveOrUpdate(dc);
            var core = container.Get<Func<IKELiteCore>>()();
            var inWindow = new Subscriber<DCsIsArchivedUpdatedEvent>();
            var counters = new Subscriber<DCsUpdatedEvent>();
            var bus = container.Get<INotificationBus>();
            // The subscription goes through WeakReference, so GC.KeepAlive at the end keeps
            // inWindow reachable until the assertions are done. A plain SynchronizationContext
            // posts to the thread pool, so this delivery can come on another thread; hence the
            // wait below.
            bus.ForEvent<DCsIsArchivedUpdatedEvent>().WeakReference.InContext(new SynchronizationContextWrapper(new SynchronizationContext())).Subscribe(inWindow);
            bus.ForEvent<DCsUpdatedEvent>().Subscribe(counters);

            core.DCCommonCore.MoveToArchive(new[] {dc.Id});

            // Waits up to ten seconds for the posted event. A false result fails the test instead
            // of hanging it.
            Assert.True(inWindow.Received.Wait(TimeSpan.FromSeconds(10)));
            var descriptor = inWindow.Event.EventDCDescriptors.Single();
            // Both events carry exactly one descriptor, and each names the archived docflow.
            Assert.Equal(new[] {dc.Id, dc.Id}, new[] {descriptor.DCId, counters.Event.EventDCDescriptors.Single().DCId});
            Assert.Equal(DCType.Stat, descriptor.DCType);
            Assert.True(descriptor.IsArchived);
            // FindDC shows the archive flag on the stored docflow, not only in the event.
            Assert.True(core.DCCommonCore.FindDC(dc.Id).IsArchived);
            GC.KeepAlive(inWindow);
        }

        [Fact]
        public void MetricIsSentToTheReportingServiceWithItsVariables()
        {
            // Every POST to /events is answered with an empty JSON object, so the flush below
            // succeeds.
            reportingService.On("POST", "/events", request => LoopbackServer.Json("{}"));
            // The client name and version set here appear in the posted event as ClientName and
            // ClientVersion.
            container.Get<Func<IKELiteCore>>()().AssignClientInfo("KELite.ReportsSender", "2.5.0.1");
            var batchId = Guid.NewGuid();

            container.Get<IMetricsSender>().Event
                     .WithTopicKey(Topic.AboutOrg)
                     .WithEventPath(Event.Category.ReportsSenderBatch, Event.Action.Addition)
                     .WithVariables(new Dictionary<string, VariableValue> {{"BatchID", batchId}, {"Count", 3}, {"CurrentTab", "ФНС"}})
                     .Send();
            // Requests are read right after Flush, so the event has been posted by the time it
            // returns.
            container.Get<IReportingApiClientHolder>().Flush();

            // The body is a JSON array holding a single event object.
            var sent = (JObject)JArray.Parse(reportingService.Requests.Single().Text).Single();
            Assert.Equal(new[] {"AboutOrg", "ReportsSenderBatch", "Addition", "KELite.ReportsSender", "2.5.0.1"},
                         new[] {"Topic", "Category", "Action", "ClientName", "ClientVersion"}.Select(name => (string)sent[name]));
            // A Guid variable is written as Type "Uuid" with its value, and an int as Type
            // "Number". Only the string variable's Value is checked.
            Assert.Equal(new JObject {{"Type", "Uuid"}, {"Value", batchId}}.ToString(), sent["Variables"]["BatchID"].ToString());
            Assert.Equal(new JObject {{"Type", "Number"}, {"Value", 3}}.ToString(), sent["Variables"]["Count"].ToString());
            Assert.Equal("ФНС", (string)sent["Variables"]["CurrentTab"]["Value"]);
        }

        [Fact]
        public void MetricsTheReportingServiceFailedToTakeAreSentWithTheNextOnes()
        {
            // The handler closure reads this local on each request, so flipping it switches the
            // server from failing to accepting between the two flushes.
            var fail = true;
            reportingService.On("POST", "/events", request => fail ? new LoopbackServer.Response(503, "text/plain", new byte[0]) : LoopbackServer.Json("{}"));
            var metrics = container.Get<IMetricsSender>();
            var client = container.Get<IReportingApiClientHolder>();

            metrics.Event.WithTopicKey(Topic.Startup).WithEventPath(Event.Category.Application, Event.Action.Launch).WithVariables(null).Send();
            // A 503 from the service makes Flush throw.
            Assert.ThrowsAny<Exception>(() => client.Flush());
            fail = false;
            metrics.Event.WithTopicKey(Topic.UserAction).WithEventPath(Event.Category.Button, Event.Action.Open, caller: Event.View.SupportButton).WithVariables(null).Send();
            client.Flush();

            // There are two requests in all, and the last one carries both events in send order.
            // The Launch event that failed is posted again together with Open.
            Assert.Equal(new[] {"Launch", "Open"}, JArray.Parse(reportingService.Requests.Last().Text).Select(sent => (string)sent["Action"]));
            Assert.Equal(2, reportingService.Requests.Count);
        }

        /// <summary>
        /// Keeps the last event it got and sets Received, so a test can wait for delivery that
        /// happens on another thread.
        /// </summary>
        private sealed class Subscriber<TEvent> : IEventSubscriber<TEvent>
        {
            public ManualResetEventSlim Received { get; } = new ManualResetEventSlim();
            public TEvent Event { get; private set; }

            public void OnEvent(TEvent anEvent)
            {
                Event = anEvent;
                Received.Set();
            }
        }
    }
}

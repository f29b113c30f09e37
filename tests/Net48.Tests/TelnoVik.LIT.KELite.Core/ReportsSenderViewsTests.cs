/*
 * Runs the core over a TemporaryCore set up with a LoopbackServer's root. It checks the docflow
 * storage's descriptors and events, the database size state, and the embargo built on that state.
 * Stat report docflows are saved directly in a committed session and announced on the notification
 * bus, which is how the storage is expected to learn of them. Later changes go through
 * DCCommonCore and are expected to raise the storage's changed and removed events. The size tests
 * resize the database file in place and read the state back through IDBStateDetector or
 * EmbargoDetector.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RoboCore.V2.ObjectFactory;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.StatReport;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Stat;
using Tests.KonturKELiteApiClientV1;
using Xunit;

namespace Tests.KELiteCore
{
    /// <summary>
    /// The core's view model as the Reports sender's lists use it (the docflows' descriptors, their storage, the search
    /// of a kind) and the database's size with the embargo on what makes it grow, on the program's container over a
    /// temporary SQLite database.
    /// </summary>
    public class ReportsSenderViewsTests : IDisposable
    {
        private readonly LoopbackServer reportingService = new LoopbackServer();
        private readonly TemporaryCore core;
        private readonly Container container;

        public ReportsSenderViewsTests()
        {
            // The server is created first because its Root is handed to the core.
            core = new TemporaryCore(reportingService.Root);
            container = core.Container;
        }

        private string DatabaseFile => core.DatabaseFile;

        public void Dispose()
        {
            // The core is released before the server it was set up with.
            core.Dispose();
            reportingService.Dispose();
        }

        [Fact]
        public void StorageFollowsTheDocflowsTheCoreTellsOfAndTheStatusAndSearchNarrowThem()
        {
            // This local core hides the field of the same name; the storage taken from it is
            // compared below with the container's own IDCsStorage.
            var core = container.Get<Func<IKELiteCore>>()();
            var storage = core.DCsStorage;
            var added = new List<IDCViewDescriptor>();
            var changed = new List<IDCViewDescriptor>();
            var removed = new List<IDCViewDescriptor>();
            // The handlers record every descriptor of each event in order. The assertions compare
            // id lists, expecting one descriptor per docflow in the order the docflows were
            // created.
            storage.DCsAdded += descriptors => added.AddRange(descriptors);
            storage.DCsChanged += (descriptors, info) => changed.AddRange(descriptors);
            storage.DCsRemoved += descriptors => removed.AddRange(descriptors);

            // Three statuses give three sets of flags. New can be sent and removed, Errors can
            // only be sent with errors, and Delivered with a ready printed form can be printed and
            // archived but neither sent nor removed.
            var fresh = Create(StatReportDCStatus.New, null);
            var withErrors = Create(StatReportDCStatus.Errors, null);
            var sent = Create(StatReportDCStatus.Delivered, DateTime.UtcNow.AddDays(-1), new PrintedFormDocument {Status = PrintFormStatus.Ready});

            Assert.Same(storage, container.Get<IDCsStorage>());
            Assert.Equal(new[] {fresh, withErrors, sent}, added.Select(descriptor => descriptor.Id));
            var byId = storage.GetAll().ToDictionary(descriptor => descriptor.Id);
            Assert.True(byId[fresh].CanSend && byId[fresh].CanRemove && !byId[fresh].CanPrint && !byId[fresh].IsArchivable);
            Assert.False(byId[withErrors].CanSend);
            Assert.True(byId[withErrors].CanSendWithErrors);
            Assert.True(!byId[sent].CanSend && !byId[sent].CanRemove && byId[sent].CanPrint && byId[sent].IsArchivable);
            Assert.Equal(new[] {PrintFormStatus.None, PrintFormStatus.None, PrintFormStatus.Ready}, new[] {fresh, withErrors, sent}.Select(id => byId[id].PrintStatus).ToArray());
            Assert.Equal(CommonDCUIStatuses.Delivered, byId[sent].DCUIStatus);

            // The status narrows the list to the docflows not sent yet; the search of the kind narrows the docflows held.
            var notSent = storage.GetAll().Where(descriptor => CommonDCUIStatuses.NotSentService.Contains(descriptor.DCUIStatus)).ToIds();
            Assert.Equal(new[] {fresh, withErrors}.OrderBy(id => id), notSent.OrderBy(id => id));
            using (var session = container.Get<ISessionContainerFactory>().GetSessionContainer())
            {
                // Filters the given ids by the status expression. Errors and Delivered leave the
                // New docflow out.
                var found = new StatReportDescriptorsFactory().SelectAll(session.Get<INHibernateService>(), storage.GetAll().ToIds(),
                                                                         DbExpression.InExpression(StatReportDC.StatusField, new[] {StatReportDCStatus.Errors, StatReportDCStatus.Delivered}));
                Assert.Equal(new[] {withErrors, sent}.OrderBy(id => id), found.Select(descriptor => descriptor.Id).OrderBy(id => id));
                Assert.All(found, descriptor => Assert.IsAssignableFrom<IStatReportDCViewDescriptor>(descriptor));
                // An id list holding only the New docflow, with an Errors filter, gives nothing,
                // which shows that the ids and the filter both restrict the result.
                Assert.Empty(new StatReportDescriptorsFactory().SelectAll(session.Get<INHibernateService>(), new[] {fresh}, DbExpression.InExpression(StatReportDC.StatusField, new[] {StatReportDCStatus.Errors})));
            }

            // Marking as read is expected to raise exactly one changed event, for the fresh
            // docflow only.
            core.DCCommonCore.ChangeReadState(true, new[] {fresh});
            Assert.True(storage.Find(fresh).IsRead);
            Assert.Equal(new[] {fresh}, changed.Select(descriptor => descriptor.Id));

            // Removal is expected to drop the descriptor from the storage and raise one removed
            // event, leaving two docflows.
            core.DCCommonCore.RemoveDC(core.DCCommonCore.GetDC(withErrors));
            Assert.Null(storage.Find(withErrors));
            Assert.Equal(new[] {withErrors}, removed.Select(descriptor => descriptor.Id));
            Assert.Equal(2, storage.GetAll().Count);
        }

        [Fact]
        public void DatabaseStateIsComputedFromTheSizeOfItsFileAgainstTheLocalLimit()
        {
            var detector = container.Get<IDBStateDetector>();

            var state = detector.GetCurrentState();
            Assert.Equal(new FileInfo(DatabaseFile).Length, state.SizeInBytes);
            Assert.Equal(DBStateDetector.LocalFileLimitInBytes, state.LimitInBytes);
            Assert.Equal(DBSizeState.NotExceeded, state.Size);

            // A sparse file stands for a database grown near its limit, then past the share that stops it growing.
            Grow((long)(DBStateDetector.LocalFileLimitInBytes * 0.85));
            Assert.Equal(DBSizeState.NearLimit, detector.GetCurrentState().Size);
            Assert.Equal("NearLimit/4096 MB", detector.GetCurrentState().ToString());
            Grow((long)(DBStateDetector.LocalFileLimitInBytes * 0.96));
            Assert.Equal(DBSizeState.Exceeded, detector.GetCurrentState().Size);
        }

        [Fact]
        public void EmbargoHoldsWhileTheDatabaseIsFullAsLastMeasuredWithinAMinute()
        {
            // Built before the file grows, so its first measure sees a database that is not full.
            var embargo = new EmbargoDetector(new DBStateDetector(core.SettingsProvider));
            Assert.False(embargo.InEmbargoMode);

            // Grown past the limit: the embargo measured a moment ago stays as it was; a new measure sees it full.
            Grow((long)(DBStateDetector.LocalFileLimitInBytes * 0.96));
            Assert.False(embargo.InEmbargoMode);
            var measuredNow = new EmbargoDetector(new DBStateDetector(core.SettingsProvider));
            Assert.True(measuredNow.InEmbargoMode);

            // Near the limit only: the program still adds, receives and sends.
            Grow((long)(DBStateDetector.LocalFileLimitInBytes * 0.9));
            Assert.False(new EmbargoDetector(new DBStateDetector(core.SettingsProvider)).InEmbargoMode);
            Assert.True(measuredNow.InEmbargoMode);
        }

        private Guid Create(StatReportDCStatus status, DateTime? sendTime, params Document[] documents)
        {
            // Documents are added before the save so that they are stored with the docflow.
            var dc = new StatReportDC {StatusEnum = status, SendTime = sendTime};
            foreach (var document in documents)
                dc.AddDocument(document);
            using (var session = container.Get<ISessionContainerFactory>().GetSessionCommitedContainer())
                session.Get<INHibernateService>().SaveOrUpdate(dc);
            // As a kind's core does once it has made a docflow.
            container.Get<INotificationBus>().Notify(new DCCreatedEvent(container.Get<Func<IKELiteCore>>()().DCCommonCore.GetDC(dc.Id)));
            return dc.Id;
        }

        private void Grow(long length)
        {
            // The file is opened for writing without truncation; SetLength then grows or cuts it
            // to exactly the given length.
            using (var file = new FileStream(DatabaseFile, FileMode.Open, FileAccess.Write))
                file.SetLength(length);
        }
    }
}

/*
 * Builds stat report docflow descriptors and checks two things in the main window's list. The
 * first test wires a `DCListView` provider under a `Page` parent. After the page rebuilds, the
 * view's rows must be the page's descriptors, in order. The second test sorts two descriptors with
 * the reporting-period-start column's comparer, wrapped by `ListItemComparerFactory`, once each
 * way. `Page` is a `DCDataProvider` over a fixed list of descriptors. `OrganizationFilterTests`
 * also uses it as a root provider, and its `Remove` fires the removal that test needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.StatReport;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Stat;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting;
using TelnoVik.LIT.ReportsSender.Presentation.StatReportDCPresentation;
using TelnoVik.LIT.ReportsSender.Views.DCList;
using Xunit;

namespace Tests.ReportsSender
{
    /// <summary>The main window's list of docflows: the rows of the page shown, as its provider holds them, sorted by a column.</summary>
    public class MainWindowTests
    {
        /// <summary>
        /// A bare `SynchronizationContext`, not a window's, given to every provider made in the
        /// test. xUnit makes a new class instance for each test, so no test shares it.
        /// </summary>
        private readonly ISynchronizationContext uiContext = new SynchronizationContextWrapper(new SynchronizationContext());

        public MainWindowTests()
        {
            // The list view is a window control, and under Mono it needs an X display before it is
            // created.
            TestDisplay.Ensure();
        }

        [Fact]
        public void TheListShowsThePagesDocflowsAsItsProviderHoldsThem()
        {
            var factory = new StatReportDescriptorsFactory();
            var first = factory.Create(new StatReportDC {StatusEnum = StatReportDCStatus.New});
            // The sent docflow also carries a send time, so the two rows differ in more than
            // status.
            var second = factory.Create(new StatReportDC {StatusEnum = StatReportDCStatus.Sent, SendTime = DateTime.UtcNow});
            using (var view = new DCListView())
            {
                // The presentation is set before the parent is attached and the page rebuilt; this
                // is the order the test keeps.
                var provider = view.InitDataProvider(uiContext);
                provider.Presentation = new StatReportDCPresentation();
                var page = new Page(uiContext, first, second);
                provider.SetParentDataProvider(page);

                // Only after `Rebuild` does the test expect the view to hold the page's two rows.
                page.Rebuild();

                // The rows the list shows are the docflows its provider maps a selected row to.
                Assert.Equal(2, view.VirtualListSize);
                // Row i of the view must be `provider.DCs[i]`, and the order must be the one given
                // to `Page`: first, then second.
                Assert.Equal(new[] {first.Id, second.Id}, Enumerable.Range(0, view.VirtualListSize).Select(row => provider.DCs[row].Id));
            }
        }

        [Fact]
        public void AColumnSortsTheRowsEachWayAsItsHeaderIsClicked()
        {
            var factory = new StatReportDescriptorsFactory();
            // Each descriptor wraps one document, and the two reporting periods do not overlap, so
            // the period start alone orders them.
            var march = factory.Create(Report(new DateTime(2024, 3, 1), new DateTime(2024, 3, 31)));
            var april = factory.Create(Report(new DateTime(2024, 4, 1), new DateTime(2024, 4, 30)));
            var period = new StatReportDCPresentation().DCListPresentation.Columns["reportReportingPeriodStart"];
            // The same `ascending` flag goes both to the column's comparer and to the factory that
            // wraps it.
            var comparers = new ListItemComparerFactory<IDCViewDescriptor>();

            foreach (var ascending in new[] {true, false})
            {
                // The list is rebuilt on each pass with the later period first, so the ascending
                // pass has to reorder it.
                var rows = new List<IDCViewDescriptor> {april, march};
                rows.Sort(comparers.Create(period.CreateComparer(ascending), ascending));
                // Ascending puts the earlier period first; descending restores the starting order.
                Assert.Equal(ascending ? new[] {march.Id, april.Id} : new[] {april.Id, march.Id}, rows.Select(dc => dc.Id));
            }
        }

        private static StatReportDC Report(DateTime begin, DateTime end)
        {
            // The docflow gets a status and one document carrying the given period bounds.
            var dc = new StatReportDC {StatusEnum = StatReportDCStatus.New};
            dc.AddDocument(new StatReportDocument {BeginPeriod = begin, EndPeriod = end});
            return dc;
        }
    }

    /// <summary>A page of the left panel that holds the docflows given, and tells of one changed or removed.</summary>
    internal sealed class Page : DCDataProvider
    {
        /// <summary>
        /// The page's own list, so `Remove` does not touch the array the caller passed.
        /// </summary>
        private readonly List<IDCViewDescriptor> dcs;

        public Page(ISynchronizationContext uiContext, params IDCViewDescriptor[] dcs) : base(uiContext)
        {
            this.dcs = dcs.ToList();
        }

        /// <summary>
        /// Returns the live list, so a docflow taken out by `Remove` is gone from later calls too.
        /// </summary>
        public override IList<IDCViewDescriptor> GetDCDescriptors() => dcs;

        /// <summary>
        /// Fires a change with `DCChangeInfo.All` for a docflow the page already holds.
        /// </summary>
        public void Change(IDCViewDescriptor dc) => FireChanged(dc, DCChangeInfo.All);

        public void Remove(IDCViewDescriptor dc)
        {
            // The docflow leaves the list before the event fires, so a listener that re-reads
            // `GetDCDescriptors` no longer sees it.
            dcs.Remove(dc);
            FireDCsRemoved(new[] {dc});
        }
    }
}

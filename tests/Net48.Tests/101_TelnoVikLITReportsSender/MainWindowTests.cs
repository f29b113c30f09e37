using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.StatReport;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Stat;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Presentation.StatReportDCPresentation;
using TelnoVik.LIT.ReportsSender.Views.DCList;
using Xunit;

namespace Tests.ReportsSender
{
    /// <summary>The main window's list of docflows: the rows of the page shown, as its provider holds them.</summary>
    public class MainWindowTests
    {
        private readonly ISynchronizationContext uiContext = new SynchronizationContextWrapper(new SynchronizationContext());

        public MainWindowTests()
        {
            TestDisplay.Ensure();
        }

        [Fact]
        public void TheListShowsThePagesDocflowsAsItsProviderHoldsThem()
        {
            var factory = new StatReportDescriptorsFactory();
            var first = factory.Create(new StatReportDC {StatusEnum = StatReportDCStatus.New});
            var second = factory.Create(new StatReportDC {StatusEnum = StatReportDCStatus.Sent, SendTime = DateTime.UtcNow});
            using (var view = new DCListView())
            {
                var provider = view.InitDataProvider(uiContext);
                provider.Presentation = new StatReportDCPresentation();
                var page = new Page(uiContext, first, second);
                provider.SetParentDataProvider(page);

                page.Rebuild();

                // The rows the list shows are the docflows its provider maps a selected row to.
                Assert.Equal(2, view.VirtualListSize);
                Assert.Equal(new[] {first.Id, second.Id}, Enumerable.Range(0, view.VirtualListSize).Select(row => provider.DCs[row].Id));
            }
        }

        /// <summary>A page of the left panel that holds the docflows given.</summary>
        private sealed class Page : DCDataProvider
        {
            private readonly IList<IDCViewDescriptor> dcs;

            public Page(ISynchronizationContext uiContext, params IDCViewDescriptor[] dcs) : base(uiContext)
            {
                this.dcs = dcs;
            }

            public override IList<IDCViewDescriptor> GetDCDescriptors() => dcs;
        }
    }
}

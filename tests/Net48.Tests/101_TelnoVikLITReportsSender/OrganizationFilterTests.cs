/*
 * Checks that choosing an organization in the left panel's filter survives the removal of one of
 * its docflows. A tax report descriptor and an ION request descriptor are built with the same INN
 * and KPP. Both go to a `Page` that is the parent of an `OrganizationFilterDataProvider`. The
 * holder the provider announces for that organization is selected, the request is removed through
 * the page, and the report must still be listed. `TemporaryCore` supplies the container for the
 * presentation factory and is disposed after each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ION;
using TelnoVik.LIT.KELite.Core.Data.MNSReport;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.FnsIon;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.FnsReport;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Presentation;
using TelnoVik.LIT.ReportsSender.Views;
using TelnoVik.LIT.ReportsSender.Views.OrganizationFilter;
using Tests.KELiteCore;
using Xunit;

namespace Tests.ReportsSender
{
    /// <summary>The main window's choice of organization: a page shows the docflows of the organization chosen on it.</summary>
    public class OrganizationFilterTests : IDisposable
    {
        /// <summary>
        /// One core per test instance, released in `Dispose` when the test ends.
        /// </summary>
        private readonly TemporaryCore core = new TemporaryCore();
        private readonly ISynchronizationContext uiContext = new SynchronizationContextWrapper(new SynchronizationContext());

        public OrganizationFilterTests()
        {
            TestDisplay.Ensure();
        }

        public void Dispose()
        {
            core.Dispose();
        }

        [Fact]
        public void TheChosenOrganizationStaysWhenItsDocflowOfAnotherKindGoes()
        {
            var reportDC = new MNSReportDC();
            reportDC.AddDocument(new Report {Inn = "7701234567", Kpp = "770101001"});
            var report = new FnsReportDescriptorsFactory().Create(reportDC);
            var requestDC = new FnsIonDC();
            requestDC.AddDocument(new FnsIonRequestDocument {Inn = "7701234567", Kpp = "770101001"});
            var request = new FnsIonDescriptorsFactory().Create(requestDC);
            using (var leftPanel = new LeftPanelControl())
            {
                // The provider takes the left panel, the presentation factory from the core's
                // container, and the test's context.
                var provider = new OrganizationFilterDataProvider(leftPanel, core.Container.Get<IDCPresentationFactory>(), uiContext);
                var shown = new List<OrganizationFilterDataProvider.OrganizationHolder>();
                // Collects each organization holder the provider announces while the root
                // rebuilds.
                provider.OrganizationHolderAdded += shown.Add;
                var root = new Page(uiContext, report, request);
                provider.SetParentDataProvider(root);
                root.Rebuild();
                // The holder key is INN and KPP joined by a hyphen. `Single` needs exactly one
                // holder with it, and it is shared by both docflows.
                provider.SelectOrganization(shown.Single(holder => holder.Key == "7701234567-770101001"));

                // The page drops the request and fires a removal for it alone.
                root.Remove(request);

                // The page of the tax reports still shows the organization's report.
                Assert.Equal(new[] {report.Id}, provider.GetDCDescriptors().Select(dc => dc.Id));
            }
        }    }
}

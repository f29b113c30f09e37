/*
 * Declares the single-stage display order, stored under key 0, for FNS circulations that implement
 * IMNSReportDC.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.MNSReport;
using TelnoVik.LIT.KELite.Core.Data.MNSReport;

namespace TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders
{
    public class MNSReportDCDocumentsOrder : DCDocumentsOrder
    {
        public MNSReportDCDocumentsOrder()
        {
            var stage1Order = new DocumentOrderedList();
            // This is the same report-plus-printed-form group that opens stage 1 of the FNS 534
            // order. The entries after it are the provider protocol, confirmation, protocol and
            // notification documents.
            stage1Order.AddDocumentsGroup(new[]
            {
                DocumentMatch.Create<Report>(DocumentDisplayRegion.All),
                DocumentMatch.Create<PrintedFormDocument, Report>(DocumentDisplayRegion.All),
            });
            stage1Order.AddDocument<ProviderProtocol>(DocumentDisplayRegion.All);
            stage1Order.AddDocument<Confirmation>(DocumentDisplayRegion.All);
            stage1Order.AddDocument<Protocol>(DocumentDisplayRegion.All);
            stage1Order.AddDocument<FnsGprNotification>(DocumentDisplayRegion.All);
            AddOrderedList(stage1Order);
        }
    }
}

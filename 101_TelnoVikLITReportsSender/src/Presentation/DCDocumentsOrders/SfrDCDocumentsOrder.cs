/*
 * Declares the single-stage display order for SFR report circulations, stored under key 0. The
 * report and each reply document form their own group. SfrReportAttachmentDocument recurs in every
 * group, and only the second type argument, which names that group's head document, tells those
 * entries apart.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.SfrReport;

namespace TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders
{
    public class SfrDCDocumentsOrder : DCDocumentsOrder
    {
        public SfrDCDocumentsOrder()
        {
            var stage1Order = new DocumentOrderedList();
            // The report group holds the report, its printed form and its attachment; the last two
            // are matched against SfrReportDocument.
            stage1Order.AddDocumentsGroup(new[]
            {
                DocumentMatch.Create<SfrReportDocument>(DocumentDisplayRegion.All),
                DocumentMatch.Create<PrintedFormDocument, SfrReportDocument>(DocumentDisplayRegion.All),
                DocumentMatch.Create<SfrReportAttachmentDocument, SfrReportDocument>(DocumentDisplayRegion.All)
            });
            stage1Order.AddDocument<ProviderProtocol>(DocumentDisplayRegion.All);
            // The acknowledgement, decline, impossible-delivery, protocol-check and
            // refinement-notice groups all follow one pattern: the reply document, plus an
            // attachment match that names that reply. Another reply type would follow the same
            // two-entry pattern.
            stage1Order.AddDocumentsGroup(new[]
            {
                DocumentMatch.Create<SfrReportAcknowledgementDocument>(DocumentDisplayRegion.All),
                DocumentMatch.Create<SfrReportAttachmentDocument, SfrReportAcknowledgementDocument>(DocumentDisplayRegion.All)
            });
            stage1Order.AddDocumentsGroup(new[]
            {
                DocumentMatch.Create<SfrReportDeclineNoticeDocument>(DocumentDisplayRegion.All),
                DocumentMatch.Create<SfrReportAttachmentDocument, SfrReportDeclineNoticeDocument>(DocumentDisplayRegion.All)
            });
            stage1Order.AddDocumentsGroup(new[]
            {
                DocumentMatch.Create<SfrReportImpossibleDeliveryNoticeDocument>(DocumentDisplayRegion.All),
                DocumentMatch.Create<SfrReportAttachmentDocument, SfrReportImpossibleDeliveryNoticeDocument>(DocumentDisplayRegion.All)
            });
            stage1Order.AddDocumentsGroup(new[]
            {
                DocumentMatch.Create<SfrReportProtocolCheckDocument>(DocumentDisplayRegion.All),
                DocumentMatch.Create<SfrReportAttachmentDocument, SfrReportProtocolCheckDocument>(DocumentDisplayRegion.All)
            });
            stage1Order.AddDocumentsGroup(new[]
            {
                DocumentMatch.Create<SfrReportProtocolRefinementNoticeDocument>(DocumentDisplayRegion.All),
                DocumentMatch.Create<SfrReportAttachmentDocument, SfrReportProtocolRefinementNoticeDocument>(DocumentDisplayRegion.All)
            });
            AddOrderedList(stage1Order);
        }
    }
}

/*
 * Declares the three-stage display order for statistics report circulations. The stages are
 * registered under numbers 1 to 3, so each can be fetched on its own, or all can be merged through
 * GetDocuments.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.StatReport;

namespace TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders
{
    public class StatReportDCDocumentsOrder : DCDocumentsOrder
    {
        public StatReportDCDocumentsOrder()
        {
            var stage1DocumentOrderedList = new DocumentOrderedList();
            // The report and its printed form form one group, with the printed form matched
            // against StatReportDocument.
            stage1DocumentOrderedList.AddDocumentsGroup(new[]
                {
                    DocumentMatch.Create<StatReportDocument>(DocumentDisplayRegion.All),
                    DocumentMatch.Create<PrintedFormDocument, StatReportDocument>(DocumentDisplayRegion.All),
                }
            );
            stage1DocumentOrderedList.AddDocument<StatReportProviderProtocolDocument>(DocumentDisplayRegion.All);
            stage1DocumentOrderedList.AddDocument<StatReportDateConfirmationDocument>(DocumentDisplayRegion.All);
            AddOrderedListToStage(1, stage1DocumentOrderedList);

            var stage2DocumentOrderedList = new DocumentOrderedList();
            // Stage 2 holds only the delivery notification, matched against StatReportDocument.
            stage2DocumentOrderedList.AddDocumentsGroup(new[]
                {
                    DocumentMatch.Create<StatReportDeliveryNotificationDocument, StatReportDocument>(DocumentDisplayRegion.All),
                }
            );
            AddOrderedListToStage(2, stage2DocumentOrderedList);

            var stage3DocumentOrderedList = new DocumentOrderedList();
            // All six protocol outcomes, for both protocol versions, share one group given as
            // plain types.
            stage3DocumentOrderedList.AddDocumentsGroup(new[]
                {
                    typeof(StatReportProtocolNegativeDocument),
                    typeof(StatReportProtocolPositiveDocument),
                    typeof(StatReportProtocolV2NegativeDocument),
                    typeof(StatReportProtocolV2PositiveDocument),
                    typeof(StatReportProtocolV2ConditionalPositiveDocument),
                    typeof(StatReportProtocolV2RejectDocument)
                }
            );
            AddOrderedListToStage(3, stage3DocumentOrderedList);
        }
    }
}

/*
 * Declares the three-stage display order for FNS 534 circulations that are not MNS reports. Each
 * stage is built as its own list and registered under stage numbers 1 to 3. GetDocuments therefore
 * merges all three, while GetDocumentsOfStage can return any single one.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Base;
using TelnoVik.LIT.KELite.Core.Data.MNSReport;

namespace TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders
{
    public class Fns534DCDocumentsOrder : DCDocumentsOrder
    {
        public Fns534DCDocumentsOrder()
        {
            var stage1Order = new DocumentOrderedList();
            // The report is grouped with its printed form, and the printed form's match names
            // Report as its second type argument.
            stage1Order.AddDocumentsGroup(new[]
            {
                DocumentMatch.Create<Report>(DocumentDisplayRegion.All),
                DocumentMatch.Create<PrintedFormDocument, Report>(DocumentDisplayRegion.All),
            });
            // Groups can be given as plain types instead of region-tagged matches. The two
            // attachment types share one group here.
            stage1Order.AddDocumentsGroup(new[]
            {
                typeof(ReportAttachmentDocument),
                typeof(ReportAttachmentProviderProtocol)
            });
            stage1Order.AddDocument<ProviderProtocol>(DocumentDisplayRegion.All);
            stage1Order.AddDocument<WarrantDocument>(DocumentDisplayRegion.All);
            stage1Order.AddDocument<WarrantProviderProtocolDocument>(DocumentDisplayRegion.All);

            stage1Order.AddDocument<CheckResultsPendingDocument>(DocumentDisplayRegion.All);
            stage1Order.AddDocument<DateConfirmationDocument>(DocumentDisplayRegion.All);
            AddOrderedListToStage(1, stage1Order);

            var stage2Order = new DocumentOrderedList();

            // The error notification and the error message share one group in stage 2.
            stage2Order.AddDocumentsGroup(new[]
            {
                DocumentMatch.Create<ErrorNotificationDocument>(DocumentDisplayRegion.All),
                DocumentMatch.Create<ErrorMessageDocument>(DocumentDisplayRegion.All),
            });
            // This group has a single entry: the delivery notification, whose match names Report
            // as its second type argument.
            stage2Order.AddDocumentsGroup(new[]
            {
                DocumentMatch.Create<DeliveryNotificationDocument, Report>(DocumentDisplayRegion.All),
            });
            AddOrderedListToStage(2, stage2Order);

            var stage3Order = new DocumentOrderedList();

            stage3Order.AddDocumentsGroup(new[]
            {
                typeof(AcceptanceResultPositiveDocument),
                typeof(AcceptanceResultNegativeDocument)
            });

            stage3Order.AddDocumentsGroup(new[]
            {
                typeof(ProcessingResultPositiveDocument), typeof(ProcessingResultNegativeDocument)
            });

            stage3Order.AddDocumentsGroup(new[]
            {
                typeof(AcceptanceResult2NdflProtocolDocument), typeof(AcceptanceResult2NdflRegistryDocument)
            });
            // DeliveryNotificationDocument appears a second time here, with the Letter region
            // instead of All, so this type is listed in both stage 2 and stage 3 under different
            // matches.
            stage3Order.AddDocument<DeliveryNotificationDocument>(DocumentDisplayRegion.Letter);
            AddOrderedListToStage(3, stage3Order);
        }
    }
}

/*
 * Declares a single-stage display order for FNS ION circulations: the request with its protocols,
 * confirmations and errors first, then the response. The list is stored under key 0, so
 * GetDocuments returns it directly and GetDocumentsOfStage finds it only for stage 0.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Base;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ION;

namespace TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders
{
    public class FnsIonDCDocumentsOrder : DCDocumentsOrder
    {
        public FnsIonDCDocumentsOrder()
        {
            var stage1Order = new DocumentOrderedList();
            stage1Order.AddDocument<FnsIonRequestDocument>(DocumentDisplayRegion.All);
            stage1Order.AddDocument<ProviderProtocol>(DocumentDisplayRegion.All);
            stage1Order.AddDocument<WarrantDocument>(DocumentDisplayRegion.All);
            stage1Order.AddDocument<WarrantProviderProtocolDocument>(DocumentDisplayRegion.All);
            stage1Order.AddDocument<FnsIonRequestAcknowledgementDocument>(DocumentDisplayRegion.All);
            stage1Order.AddDocument<FnsIonProtocolDocument>(DocumentDisplayRegion.All);
            stage1Order.AddDocument<DateConfirmationDocument>(DocumentDisplayRegion.All);
            stage1Order.AddDocument<ErrorMessageDocument>(DocumentDisplayRegion.All);
            // The delivery notification is first matched with FnsIonRequestDocument as its second
            // type argument and region All. It appears once more at the end on its own with the
            // Letter region.
            stage1Order.AddDocumentsGroup(new[]
            {
                DocumentMatch.Create<DeliveryNotificationDocument, FnsIonRequestDocument>(DocumentDisplayRegion.All)
            });
            // The positive and negative acceptance results sit together in one group, given as
            // plain types.
            stage1Order.AddDocumentsGroup(new[]
            {
                typeof(AcceptanceResultPositiveDocument),
                typeof(AcceptanceResultNegativeDocument)
            });
            stage1Order.AddDocument<FnsIonResponseDocument>(DocumentDisplayRegion.All);
            stage1Order.AddDocument<DeliveryNotificationDocument>(DocumentDisplayRegion.Letter);
            AddOrderedList(stage1Order);
        }
    }
}

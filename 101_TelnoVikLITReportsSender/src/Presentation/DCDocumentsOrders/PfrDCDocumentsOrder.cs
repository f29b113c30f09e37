using System.Collections.Generic;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.Sorting;

namespace TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders
{
    /// <summary>
    /// Display order for the documents of a pension fund report exchange. Entries are matched in
    /// the order they are added, so the bunch group comes first and the single receipt last.
    /// </summary>
    public class PfrDCDocumentsOrder : DCDocumentsOrder
    {
        public PfrDCDocumentsOrder()
        {
            var orderedList = new DocumentOrderedList();

            // Bunches are sorted among themselves by the comparer; printed forms attach to a bunch
            // and check documents follow in the same group.
            orderedList.AddDocumentsGroup(new DocumentsGroupByBunchComparer(),
                                          DocumentMatch.Create<PFRBunchDocument>(int.MaxValue),
                                          DocumentMatch.Create<PrintedFormDocument, PFRBunchDocument>(int.MaxValue),
                                          DocumentMatch.Create<CheckDocument>(int.MaxValue));
            orderedList.AddDocument<PFRAttachmentDocument>(int.MaxValue);
            orderedList.AddDocument<PFRReportDescriptionDocument>(int.MaxValue);
            orderedList.AddDocument<PFRChecksSummaryDocumentStub>(int.MaxValue);
            orderedList.AddDocument<PFRSendErrorDocument>(int.MaxValue);
            orderedList.AddDocument<PFRReportAcknowledgementDocument>(int.MaxValue);
            // Each protocol-like document forms its own group with its appendices. The same
            // appendix type is matched separately under each parent type, so an appendix stays
            // next to the document it belongs to.
            orderedList.AddDocumentsGroup(DocumentMatch.Create<PFRReportProtocolDocument>(int.MaxValue),
                                          DocumentMatch.Create<PFRReportProtocolAppendixDocument, PFRReportProtocolDocument>(int.MaxValue));
            orderedList.AddDocumentsGroup(DocumentMatch.Create<PFRReportAcknowledgementDocumentV2>(int.MaxValue),
                                          DocumentMatch.Create<PFRReportProtocolAppendixDocument, PFRReportAcknowledgementDocumentV2>(int.MaxValue));
            orderedList.AddDocumentsGroup(DocumentMatch.Create<PFRReportProtocolCheckDocument>(int.MaxValue),
                                          DocumentMatch.Create<PFRReportProtocolAppendixDocument, PFRReportProtocolCheckDocument>(int.MaxValue));
            orderedList.AddDocumentsGroup(DocumentMatch.Create<PFRReportProtocolRefinementNoticeDocument>(int.MaxValue),
                                          DocumentMatch.Create<PFRReportProtocolAppendixDocument, PFRReportProtocolRefinementNoticeDocument>(int.MaxValue));
            orderedList.AddDocumentsGroup(DocumentMatch.Create<PFRReportDeclineNoticeDocument>(int.MaxValue),
                                          DocumentMatch.Create<PFRReportProtocolAppendixDocument, PFRReportDeclineNoticeDocument>(int.MaxValue));
            orderedList.AddDocument<PFRReportProtocolRefinementNoticeReceiptDocument>(int.MaxValue);

            AddOrderedList(orderedList);
        }
    }

    /// <summary>
    /// Puts bunch documents before all others and orders bunches by the shared sorter. Two
    /// non-bunch documents compare as equal, so their relative order is left to the caller.
    /// </summary>
    internal class DocumentsGroupByBunchComparer : IComparer<IDocument>
    {
        private static readonly PfrBunchesSorter pfrBunchesSorter = new PfrBunchesSorter();

        public int Compare(IDocument x, IDocument y)
        {
            var firstBunchDocument = x as IPFRBunchDocument;
            var secondBunchDocument = y as IPFRBunchDocument;

            return firstBunchDocument != null && secondBunchDocument != null
                       ? pfrBunchesSorter.Compare(firstBunchDocument, secondBunchDocument)
                       : firstBunchDocument != null
                             ? -1
                             : secondBunchDocument != null
                                   ? 1
                                   : 0;
        }
    }
}

/*
 * Sets the display order of the documents in a PFR report DC. One DocumentOrderedList collects
 * entries in sequence, and the whole list is then handed to the base order. The first group holds
 * bunch documents, their printed forms and check documents, arranged by the bunch comparer defined
 * below. After it come single document types and then pairs in which a leading protocol-like
 * document is followed by a PFRReportProtocolAppendixDocument match typed with that leader. The
 * same appendix type therefore appears in five groups, each time tied to a different leading type.
 */
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.Sorting;

namespace TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders
{
    public class PfrDCDocumentsOrder : DCDocumentsOrder
    {
        public PfrDCDocumentsOrder()
        {
            var orderedList = new DocumentOrderedList();

            // This is the only group given a comparer. It puts bunch documents ahead of the
            // printed forms and checks listed with them.
            orderedList.AddDocumentsGroup(new DocumentsGroupByBunchComparer(),
                                          DocumentMatch.Create<PFRBunchDocument>(DocumentDisplayRegion.All),
                                          DocumentMatch.Create<PrintedFormDocument, PFRBunchDocument>(DocumentDisplayRegion.All),
                                          DocumentMatch.Create<CheckDocument>(DocumentDisplayRegion.All));
            // Single document types are added in this sequence after the bunch group, so moving
            // one of these calls moves that type's entry in the list.
            orderedList.AddDocument<PFRAttachmentDocument>(DocumentDisplayRegion.All);
            orderedList.AddDocument<PFRReportDescriptionDocument>(DocumentDisplayRegion.All);
            orderedList.AddDocument<PFRChecksSummaryDocumentStub>(DocumentDisplayRegion.All);
            orderedList.AddDocument<PFRSendErrorDocument>(DocumentDisplayRegion.All);
            orderedList.AddDocument<PFRReportAcknowledgementDocument>(DocumentDisplayRegion.All);
            // Each group pairs a leading type with the appendix typed by it, which separates
            // appendices of protocols, acknowledgements, checks, refinement notices and decline
            // notices.
            orderedList.AddDocumentsGroup(DocumentMatch.Create<PFRReportProtocolDocument>(DocumentDisplayRegion.All),
                                          DocumentMatch.Create<PFRReportProtocolAppendixDocument, PFRReportProtocolDocument>(DocumentDisplayRegion.All));
            orderedList.AddDocumentsGroup(DocumentMatch.Create<PFRReportAcknowledgementDocumentV2>(DocumentDisplayRegion.All),
                                          DocumentMatch.Create<PFRReportProtocolAppendixDocument, PFRReportAcknowledgementDocumentV2>(DocumentDisplayRegion.All));
            orderedList.AddDocumentsGroup(DocumentMatch.Create<PFRReportProtocolCheckDocument>(DocumentDisplayRegion.All),
                                          DocumentMatch.Create<PFRReportProtocolAppendixDocument, PFRReportProtocolCheckDocument>(DocumentDisplayRegion.All));
            orderedList.AddDocumentsGroup(DocumentMatch.Create<PFRReportProtocolRefinementNoticeDocument>(DocumentDisplayRegion.All),
                                          DocumentMatch.Create<PFRReportProtocolAppendixDocument, PFRReportProtocolRefinementNoticeDocument>(DocumentDisplayRegion.All));
            orderedList.AddDocumentsGroup(DocumentMatch.Create<PFRReportDeclineNoticeDocument>(DocumentDisplayRegion.All),
                                          DocumentMatch.Create<PFRReportProtocolAppendixDocument, PFRReportDeclineNoticeDocument>(DocumentDisplayRegion.All));
            orderedList.AddDocument<PFRReportProtocolRefinementNoticeReceiptDocument>(DocumentDisplayRegion.All);

            // Nothing is added after this call, so the list is complete when it is handed on.
            AddOrderedList(orderedList);
        }
    }

    /// <summary>
    /// Bunch documents sort before any other document, and two bunches are ordered by
    /// PfrBunchesSorter. Two non-bunch documents compare as 0, so their relative order is left to
    /// the sort that uses this comparer. For example, a bunch compared with a check document gives
    /// -1, and the reverse gives 1.
    /// </summary>
    internal class DocumentsGroupByBunchComparer : IComparer<IDocument>
    {
        /// <summary>
        /// One sorter instance is shared by all comparer instances and all comparisons.
        /// </summary>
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

/*
 * Builds the three-stage FSS display order for one circulation; stage 2 depends on that
 * circulation's status. All three stages are always registered, even when stage 2 is empty, so
 * GetDocuments always merges three lists.
 */
using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fss;

namespace TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders
{
    public class FssDCDocumentsOrder : DCDocumentsOrder
    {
        public FssDCDocumentsOrder([CanBeNull] IFssDC dc)
        {
            var stage1DocumentOrderedList = new DocumentOrderedList();
            stage1DocumentOrderedList.AddDocumentsGroup(new[]
                {
                    typeof(FssReportDocument),
                    typeof(PrintedFormDocument)
                }
            );
            stage1DocumentOrderedList.AddDocument<CheckDocument>(DocumentDisplayRegion.All);
            stage1DocumentOrderedList.AddDocument<FssReportConfirmationDocument>(DocumentDisplayRegion.All);
            AddOrderedListToStage(1, stage1DocumentOrderedList);

            var stage2DocumentOrderedList = new DocumentOrderedList();
            // A null circulation, or any status other than AcceptedFault, leaves stage 2 with no
            // entries.
            if(dc != null && dc.Status == FssDCStatus.AcceptedFault)
            {
                stage2DocumentOrderedList.AddDocument<FssErrorDocument>(DocumentDisplayRegion.All);
            }
            AddOrderedListToStage(2, stage2DocumentOrderedList);

            var stage3DocumentOrderedList = new DocumentOrderedList();
            stage3DocumentOrderedList.AddDocument<FssErrorReceiptDocument>(DocumentDisplayRegion.All);
            // FssErrorDocument is in stage 3 regardless of status, so for AcceptedFault
            // circulations it is listed in both stage 2 and stage 3.
            stage3DocumentOrderedList.AddDocument<FssErrorDocument>(DocumentDisplayRegion.All);
            stage3DocumentOrderedList.AddDocument<FssReceiptDocument>(DocumentDisplayRegion.All);
            AddOrderedListToStage(3, stage3DocumentOrderedList);
        }
    }
}

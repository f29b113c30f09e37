/*
 * Declares the single-stage display order for letter circulations, stored under key 0. The letter
 * is grouped with its attachments, followed by the description, confirmation, unknown and
 * acknowledgement documents.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter.PfrLetter;

namespace TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders
{
    public class LetterDCDocumentsOrder : DCDocumentsOrder
    {
        public LetterDCDocumentsOrder()
        {
            var stage1Order = new DocumentOrderedList();
            // The letter and its attachment are given as plain types in one group, rather than as
            // region-tagged matches.
            stage1Order.AddDocumentsGroup(new[]
            {
                typeof(LetterDocument),
                typeof(LetterAttachmentDocument)
            });
            stage1Order.AddDocument<PfrLetterDescriptionDocument>(DocumentDisplayRegion.All);
            stage1Order.AddDocument<LetterConfirmationDocument>(DocumentDisplayRegion.All);
            stage1Order.AddDocument<LetterUnknownDocument>(DocumentDisplayRegion.All);
            stage1Order.AddDocument<PfrLetterAcknowledgementDocument>(DocumentDisplayRegion.All);
            AddOrderedList(stage1Order);
        }
    }
}

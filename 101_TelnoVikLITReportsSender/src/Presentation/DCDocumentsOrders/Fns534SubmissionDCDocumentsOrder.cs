/*
 * Declares which document types appear in each of the three stages of a submission's document
 * circulation, and in what order. The stage numbers 1 to 3 are the keys that
 * DCViewFns534SubmissionDCPresentation reads back through GetDocumentsOfStage, so the two must
 * stay in step.
 */
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Base;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Submission.Documents;

namespace TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders
{
	public class Fns534SubmissionDCDocumentsOrder : DCDocumentsOrder
	{
		public Fns534SubmissionDCDocumentsOrder()
		{
			var stage1 = new DocumentOrderedList();
			stage1.AddDocumentsGroup(
				DocumentMatch.Create<Fns534SubmissionDocument>(DocumentDisplayRegion.Default),
				DocumentMatch.Create<PrintedFormDocument, Fns534SubmissionDocument>());
			stage1.AddDocument<Fns534SubmissionAttachmentDocument>();
			stage1.AddDocument<ProviderProtocol>();
			stage1.AddDocument<WarrantDocument>();
			stage1.AddDocument<WarrantProviderProtocolDocument>();
			stage1.AddDocument<CheckResultsPendingDocument>();
			stage1.AddDocument<DateConfirmationDocument>();

			AddOrderedListToStage(1, stage1);

			var stage2 = new DocumentOrderedList();
			stage2.AddDocumentsGroup(
				DocumentMatch.Create<ErrorNotificationDocument>(DocumentDisplayRegion.Default),
				DocumentMatch.Create<ErrorMessageDocument>());
			stage2.AddDocumentsGroup(
				DocumentMatch.Create<DeliveryNotificationDocument, Fns534SubmissionDocument>());

			AddOrderedListToStage(2, stage2);

			var stage3 = new DocumentOrderedList();
			stage3.AddDocumentsGroup(typeof(AcceptanceResultNegativeDocument), typeof(AcceptanceResultPositiveDocument));
			// DeliveryNotificationDocument is also listed in stage 2, grouped with the submission
			// document. Here it is listed again with region DefaultRegion + 1, one above the
			// default region, so this entry is told apart from that one by region.
			stage3.AddDocument<DeliveryNotificationDocument>(CompoundDocument.DefaultRegion + 1);

			AddOrderedListToStage(3, stage3);
		}
	}
}

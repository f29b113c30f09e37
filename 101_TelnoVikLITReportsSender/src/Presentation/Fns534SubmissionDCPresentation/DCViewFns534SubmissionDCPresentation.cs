/*
 * Builds the tree of stages and documents for one submission circulation. The constructor
 * registers an image for each document type. CreateNodes turns a submission circulation into tree
 * nodes. Each of the three stages gets a StageInfo chosen from the circulation's Status, holding
 * an image, a caption and a flag. It also gets the document list for that stage, taken by stage
 * number from Fns534SubmissionDCDocumentsOrder. DocumentsStagesTreeBuilder then combines the image
 * map, the image collection and the three stages into nodes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Base;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Submission;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Submission.Documents;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Images;
using TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders;

namespace TelnoVik.LIT.ReportsSender.Presentation.Fns534SubmissionDCPresentation
{
	public class DCViewFns534SubmissionDCPresentation : DCViewPresentation
	{
		public DCViewFns534SubmissionDCPresentation()
			: base(GetMap())
		{
		}

		public override TreeNode[] CreateNodes(IImageCollectionExtended imageCollection, IDC dc)
		{
			// A null dc and a dc that is not an IFns534SubmissionDC both give null here, and both
			// end in ArgumentOutOfRangeException.
			var fns534SubmissionDC = dc as IFns534SubmissionDC;
			if (fns534SubmissionDC != null)
			{
				return GetNodes(fns534SubmissionDC, imageCollection);
			}
			throw new ArgumentOutOfRangeException("dc");
		}

		protected override bool ShowTreePlusMinus => false;

		private static IDocumentImageMap GetMap()
		{
			// Most types get one fixed small image. PrintedFormDocument, ProviderProtocol and
			// WarrantProviderProtocolDocument instead get a delegate that picks the image from the
			// document itself, casting it back to the expected type. Both protocol types go
			// through the same IProviderProtocol path. Error messages, error notifications and
			// negative acceptance results all share the Error image.
			IDocumentImageMap map = new DocumentImageMap();
			map.Add<Fns534SubmissionDocument>(ReportsSenderImagesAccessor.DocumentTypeReport.Small);
			map.Add<PrintedFormDocument>(document => dcPresentationImageProvider.GetPrintedFormImage((PrintedFormDocument)document));
			map.Add<Fns534SubmissionAttachmentDocument>(ReportsSenderImagesAccessor.DocumentTypeReport.Small);
			map.Add<CheckResultsPendingDocument>(ReportsSenderImagesAccessor.ProviderProtocolProcessing.Small);
			map.Add<ProviderProtocol>(document => dcPresentationImageProvider.GetProviderProtocolImage((IProviderProtocol)document));
			map.Add<WarrantDocument>(ReportsSenderImagesAccessor.Warrant.Small);
			map.Add<WarrantProviderProtocolDocument>(document => dcPresentationImageProvider.GetProviderProtocolImage((IProviderProtocol)document));
			map.Add<DateConfirmationDocument>(ReportsSenderImagesAccessor.DocumentTypeConfirmation.Small);
			map.Add<ErrorMessageDocument>(ReportsSenderImagesAccessor.Error.Small);
			map.Add<ErrorNotificationDocument>(ReportsSenderImagesAccessor.Error.Small);
			map.Add<DeliveryNotificationDocument>(ReportsSenderImagesAccessor.StatusSendWithReceipt.Small);
			map.Add<AcceptanceResultPositiveDocument>(ReportsSenderImagesAccessor.Successful.Small);
			map.Add<AcceptanceResultNegativeDocument>(ReportsSenderImagesAccessor.Error.Small);
			return map;
		}

		private TreeNode[] GetNodes(IFns534SubmissionDC dc, IImageCollectionExtended imageCollection)
		{
			// A fresh documents order is built on every call, so its staged lists are not shared
			// between trees.
			var builder = new DocumentsStagesTreeBuilder(ImageMap, imageCollection);
			var invoiceInfoList = new Fns534SubmissionDCDocumentsOrder();
			return builder.CreateStagesNodes(dc,
				GetFirstStage(dc, invoiceInfoList),
				GetSecondStage(dc, invoiceInfoList),
				GetThirdStage(dc, invoiceInfoList));
		}

		private static StageInfo GetFirstStage(IFns534SubmissionDC dc, DCDocumentsOrder order)
		{
			var firstStage = GetFirstStageInfo(dc);
			firstStage.DocumentOrderedList = order.GetDocumentsOfStage(1);
			return firstStage;
		}

		private static StageInfo GetSecondStage(IFns534SubmissionDC dc, DCDocumentsOrder order)
		{
			var secondStage = GetSecondStageInfo(dc);
			secondStage.DocumentOrderedList = order.GetDocumentsOfStage(2);
			return secondStage;
		}

		private static StageInfo GetThirdStage(IFns534SubmissionDC dc, DCDocumentsOrder order)
		{
			var thirdStage = GetThirdStageInfo(dc);
			thirdStage.DocumentOrderedList = order.GetDocumentsOfStage(3);
			return thirdStage;
		}

		private static StageInfo GetFirstStageInfo(IFns534SubmissionDC dc)
		{
			// The default branch covers every status not listed, such as Read, Received, Accepted
			// or Rejected, and reports the submission as sent, with the green image. Across all
			// three stages, the last StageInfo argument is true only in the red-image cases.
			switch (dc.Status)
			{
			case Fns534SubmissionDCStatus.Unprocessed:
				return new StageInfo(
					1,
					ReportsSender.Images.dcStages.DCStagesImages.FirstGray,
					"Представление загружено и готово к проверке",
					false);
			case Fns534SubmissionDCStatus.Checking:
				return new StageInfo(
					1,
					ReportsSender.Images.dcStages.DCStagesImages.FirstGray,
					"Представление проверяется",
					false);
			case Fns534SubmissionDCStatus.Warnings:
				return new StageInfo(
					1,
					ReportsSender.Images.dcStages.DCStagesImages.FirstYellow,
					"Представление готово к отправке, есть замечания",
					false);
			case Fns534SubmissionDCStatus.Errors:
				return new StageInfo(
					1,
					ReportsSender.Images.dcStages.DCStagesImages.FirstRed,
					"Обнаружены ошибки. Исправьте их и загрузите представление заново",
					true);
			case Fns534SubmissionDCStatus.Ok:
				return new StageInfo(
					1,
					ReportsSender.Images.dcStages.DCStagesImages.FirstGreen,
					"Представление готово к отправке",
					false);
			default:
				return new StageInfo(
					1,
					ReportsSender.Images.dcStages.DCStagesImages.FirstGreen,
					"Представление отправлено в инспекцию",
					false);
			}
		}

		private static StageInfo GetSecondStageInfo(IFns534SubmissionDC dc)
		{
			var status = dc.Status;
			// This depends on the numeric order of Fns534SubmissionDCStatus. Any status with a
			// value below Read counts as not yet at this stage and is shown light gray with
			// GrayText, so any new status has to be placed on the correct side of Read.
			if (status < Fns534SubmissionDCStatus.Read)
			{
				return new StageInfo(
					2,
					ReportsSender.Images.dcStages.DCStagesImages.SecondGrayLight,
					"Получение представления инспекцией",
					SystemColors.GrayText,
					false);
			}

			// Past the check above, Read shows the stage as waiting and ErrorsSending shows it as
			// failed. Any other status not below Read shows the stage as complete, in green.
			switch (status)
			{
			case Fns534SubmissionDCStatus.Read:
				return new StageInfo(
					2,
					ReportsSender.Images.dcStages.DCStagesImages.SecondGray,
					"Ожидание получения представления инспекцией",
					false);
			case Fns534SubmissionDCStatus.ErrorsSending:
				return new StageInfo(
					2,
					ReportsSender.Images.dcStages.DCStagesImages.SecondRed,
					"При получении представления инспекцией произошла ошибка",
					true);
			default:
				return new StageInfo(
					2,
					ReportsSender.Images.dcStages.DCStagesImages.SecondGreen,
					"Представление получено инспекцией",
					false);
			}
		}

		private static StageInfo GetThirdStageInfo(IFns534SubmissionDC dc)
		{
			// Only Received, Accepted and Rejected get their own caption here. Every other status,
			// including ErrorsSending, shows the light-gray placeholder. Example: Accepted gives
			// ThirdGreen here, and the default green "sent" caption in stage 1.
			switch (dc.Status)
			{
			case Fns534SubmissionDCStatus.Received:
				return new StageInfo(
					3,
					ReportsSender.Images.dcStages.DCStagesImages.ThirdGray,
					"Ожидание обработки представления инспекцией",
					false);
			case Fns534SubmissionDCStatus.Accepted:
				return new StageInfo(
					3,
					ReportsSender.Images.dcStages.DCStagesImages.ThirdGreen,
					"Представление принято",
					false);
			case Fns534SubmissionDCStatus.Rejected:
				return new StageInfo(
					3,
					ReportsSender.Images.dcStages.DCStagesImages.ThirdRed,
					"Представление не принято",
					true);
			default:
				return new StageInfo(
					3,
					ReportsSender.Images.dcStages.DCStagesImages.ThirdGrayLight,
					"Обработка представления инспекцией",
					SystemColors.GrayText,
					false);
			}
		}
	}
}

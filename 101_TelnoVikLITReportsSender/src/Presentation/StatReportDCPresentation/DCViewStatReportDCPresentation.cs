/*
 * Builds the document tree for a statistical report as three stages. These are checking and
 * sending, receipt by the inspection, and processing by the inspection. Each stage's icon, caption
 * and flag are chosen from the report's status. Then StatReportDCDocumentsOrder attaches the list
 * of documents that belong to that stage number. DocumentsStagesTreeBuilder turns the stages into
 * tree nodes, using a document-type-to-image map that is built once in the constructor and passed
 * to the base. The later stages compare statuses with < and so depend on the numeric order of
 * StatReportDCStatus.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.StatReport;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Images;
using TelnoVik.LIT.ReportsSender.Images.dcStages;
using TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders;

namespace TelnoVik.LIT.ReportsSender.Presentation.StatReportDCPresentation
{
    public class DCViewStatReportDCPresentation : DCViewPresentation
    {
        public DCViewStatReportDCPresentation()
            : base(GetMap())
        {
        }

        /// <summary>
        /// Only IStatReportDC instances are accepted. Any other object, including null, throws
        /// ArgumentOutOfRangeException instead of producing an empty tree.
        /// </summary>
        public override TreeNode[] CreateNodes(IImageCollectionExtended imageCollection, IDC dc)
        {
            var statDC = dc as IStatReportDC;
            if (statDC != null)
                return GetNodes(statDC, imageCollection);
            throw new ArgumentOutOfRangeException("dc");
        }

        protected override bool ShowTreePlusMinus
        {
            get { return false; }
        }

        /// <summary>
        /// Maps each document type to its small icon. Printed forms and provider protocols get
        /// their images from a delegate run on each document. All rejection-style protocol types
        /// share the Error icon, and this includes the V2 conditional positive type.
        /// </summary>
        private static IDocumentImageMap GetMap()
        {
            var map = new DocumentImageMap();
            map.Add<StatReportDocument>(ReportsSenderImagesAccessor.DocumentTypeReport.Small);
            map.Add<PrintedFormDocument>(document => dcPresentationImageProvider.GetPrintedFormImage((PrintedFormDocument)document));
            map.Add<StatReportProviderProtocolDocument>(document => dcPresentationImageProvider.GetProviderProtocolImage((IProviderProtocol)document));
            map.Add<StatReportDateConfirmationDocument>(ReportsSenderImagesAccessor.DocumentTypeConfirmation.Small);
            map.Add<StatReportDeliveryNotificationDocument>(ReportsSenderImagesAccessor.StatusSendWithReceipt.Small);
            map.Add<StatReportProtocolNegativeDocument>(ReportsSenderImagesAccessor.Error.Small);
            map.Add<StatReportProtocolPositiveDocument>(ReportsSenderImagesAccessor.Successful.Small);
            map.Add<StatReportProtocolV2NegativeDocument>(ReportsSenderImagesAccessor.Error.Small);
            map.Add<StatReportProtocolV2PositiveDocument>(ReportsSenderImagesAccessor.Successful.Small);
            map.Add<StatReportProtocolV2ConditionalPositiveDocument>(ReportsSenderImagesAccessor.Error.Small);
            map.Add<StatReportProtocolV2RejectDocument>(ReportsSenderImagesAccessor.Error.Small);
            return map;
        }

        /// <summary>
        /// The stages are built in a fixed order of 1, 2, 3, and each is paired with the document
        /// list for the same stage number.
        /// </summary>
        private TreeNode[] GetNodes(IStatReportDC dc, IImageCollectionExtended imageCollection)
        {
            var treeBuilder = new DocumentsStagesTreeBuilder(ImageMap, imageCollection);
            var order = new StatReportDCDocumentsOrder();
            var stages = new[]
                {
                    GetFirstStage(dc, order),
                    GetSecondStage(dc, order),
                    GetThirdStage(dc, order),
                };
            return treeBuilder.CreateStagesNodes(dc, stages);
        }

        private static StageInfo GetFirstStage(IStatReportDC dc, DCDocumentsOrder order)
        {
            var stage = GetFirstStageInfo(dc);
            stage.DocumentOrderedList = order.GetDocumentsOfStage(1);
            return stage;
        }

        private static StageInfo GetSecondStage(IStatReportDC dc, DCDocumentsOrder order)
        {
            var stage = GetSecondStageInfo(dc);
            stage.DocumentOrderedList = order.GetDocumentsOfStage(2);
            return stage;
        }

        private static StageInfo GetThirdStage(IStatReportDC dc, DCDocumentsOrder order)
        {
            var stage = GetThirdStageInfo(dc);
            stage.DocumentOrderedList = order.GetDocumentsOfStage(3);
            return stage;
        }

        /// <summary>
        /// Stage 1 reflects the checking result. Every status other than New, Warnings, Errors and
        /// CheckedOK is treated as already sent, with a green icon. Only Errors passes true as the
        /// last argument.
        /// </summary>
        private static StageInfo GetFirstStageInfo(IStatReportDC dc)
        {
            switch (dc.Status)
            {
            case StatReportDCStatus.New:
                return new StageInfo(1, DCStagesImages.FirstGray, "Отчет загружен и готов к проверке", false);
            case StatReportDCStatus.Warnings:
                return new StageInfo(1, DCStagesImages.FirstYellow, "Отчет готов к отправке, есть замечания", false);
            case StatReportDCStatus.Errors:
                return new StageInfo(1, DCStagesImages.FirstRed, "Обнаружены ошибки. Исправьте их и загрузите отчет заново", true);
            case StatReportDCStatus.CheckedOK:
                return new StageInfo(1, DCStagesImages.FirstGreen, "Отчет готов к отправке", false);
            default:
                return new StageInfo(1, DCStagesImages.FirstGreen, "Отчет отправлен в инспекцию", false);
            }
        }

        /// <summary>
        /// Stages that have not been reached are drawn light gray with GrayText. Every status that
        /// orders before Sent counts as not reached. Treatment shows red with true. Any other
        /// status from Sent onward that is not Sent itself shows green.
        /// </summary>
        private static StageInfo GetSecondStageInfo(IStatReportDC dc)
        {
            var status = dc.Status;
            if (status < StatReportDCStatus.Sent)
                return new StageInfo(2, DCStagesImages.SecondGrayLight, "Получение отчета инспекцией", SystemColors.GrayText, false);

            if (status == StatReportDCStatus.Sent)
                return new StageInfo(2, DCStagesImages.SecondGray, "Ожидание получения отчета инспекцией", false);

            if (status == StatReportDCStatus.Treatment)
                return new StageInfo(2, DCStagesImages.SecondRed, "При получении отчета произошла ошибка", true);

            return new StageInfo(2, DCStagesImages.SecondGreen, "Отчет получен инспекцией", false);
        }

        /// <summary>
        /// Every status that orders before Delivered shows the not-reached stage 3. From Delivered
        /// onward only Delivered, NotProcessed and Processed are handled. Any other status there
        /// throws ArgumentOutOfRangeException, which stops the whole tree from being built.
        /// </summary>
        private static StageInfo GetThirdStageInfo(IStatReportDC dc)
        {
            if (dc.Status < StatReportDCStatus.Delivered)
                return new StageInfo(3, DCStagesImages.ThirdGrayLight, "Обработка отчета инспекцией", SystemColors.GrayText, false);

            switch (dc.Status)
            {
            case StatReportDCStatus.Delivered:
                return new StageInfo(3, DCStagesImages.ThirdGray, "Ожидание обработки отчета инспекцией", false);
            case StatReportDCStatus.NotProcessed:
                return new StageInfo(3, DCStagesImages.ThirdRed, "Отчет не принят. Исправьте ошибки и отправьте отчет снова", true);
            case StatReportDCStatus.Processed:
                return new StageInfo(3, DCStagesImages.ThirdGreen, "Отчет принят", false);
            default:
                throw new ArgumentOutOfRangeException("dc.Status", dc.Status, "неизвестный статус ДО-та");
            }
        }
    }
}

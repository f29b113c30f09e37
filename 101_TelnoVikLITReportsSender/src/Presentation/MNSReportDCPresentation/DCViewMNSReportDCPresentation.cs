/*
 * Builds the document tree shown for one report document circulation. The constructor hands the
 * base class a map from document types to small icons. CreateNodes picks a layout by the
 * circulation's interface: MNS report circulations get a flat list in a fixed document order,
 * while Fns534 circulations get three stage nodes. Each stage node carries an image and caption
 * worked out only from Fns534Status, plus that stage's documents. Several of those checks compare
 * statuses with < or >, so they depend on the order in which the enum declares its values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Base;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.MNSReport;
using TelnoVik.LIT.KELite.Core.Data.MNSReport;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Images;
using dcStages = TelnoVik.LIT.ReportsSender.Images.dcStages;
using TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders;
using TelnoVik.LIT.ReportsSender.Settings;

namespace TelnoVik.LIT.ReportsSender.Presentation.MNSReportDCPresentation
{
    /// <summary>
    /// Used as the document-tree part of MnsReportDCPresentation, which passes an instance to its
    /// base constructor.
    /// </summary>
    internal class DCViewMNSReportDCPresentation : DCViewPresentation
    {
        public DCViewMNSReportDCPresentation()
            : base(GetMap())
        {
        }

        public override TreeNode[] CreateNodes(IImageCollectionExtended imageCollection, IDC dc)
        {
            // IMNSReportDC is tested first, so a circulation that implements both interfaces
            // always gets the flat tree.
            if (dc is IMNSReportDC)
                return GetNodes((IMNSReportDC)dc, imageCollection);
            if (dc is IFns534ReportDC)
                return GetNodes((IFns534ReportDC)dc, imageCollection);
            // Any other circulation type is rejected here, with "dc" as the parameter name.
            throw new ArgumentOutOfRangeException("dc");
        }

        protected override bool ShowTreePlusMinus
        {
            get { return false; }
        }

        private static IDocumentImageMap GetMap()
        {
            // GetMap is static and runs once per constructed view, so every instance builds its
            // own identical map.
            IDocumentImageMap imageMap = new DocumentImageMap();
            imageMap.Add<Report>(ReportsSenderImagesAccessor.DocumentTypeReport.Small);
            // Entries given a delegate choose their icon per document when it is looked up, while
            // entries given an image always use that one image.
            imageMap.Add<PrintedFormDocument>(document => dcPresentationImageProvider.GetPrintedFormImage((PrintedFormDocument)document));

            imageMap.Add<ReportAttachmentDocument>(ReportsSenderImagesAccessor.DocumentTypeReport.Small);

            imageMap.Add<CheckResultsPendingDocument>(ReportsSenderImagesAccessor.ProviderProtocolProcessing.Small);
            // Both protocol types are cast to IProviderProtocol, so their icon can differ from one
            // protocol document to another. A document that does not implement that interface
            // would make the cast throw.
            imageMap.Add<ProviderProtocol>(document => dcPresentationImageProvider.GetProviderProtocolImage((IProviderProtocol)document));
            imageMap.Add<WarrantDocument>(ReportsSenderImagesAccessor.Warrant.Small);
            imageMap.Add<WarrantProviderProtocolDocument>(document => dcPresentationImageProvider.GetProviderProtocolImage((IProviderProtocol)document));
            imageMap.Add<DateConfirmationDocument>(ReportsSenderImagesAccessor.DocumentTypeConfirmation.Small);
            // Error notices, error messages and negative acceptance results all share the Error
            // icon. Delivery notifications and positive acceptance results share the
            // sent-with-receipt icon.
            imageMap.Add<ErrorMessageDocument>(ReportsSenderImagesAccessor.Error.Small);
            imageMap.Add<ErrorNotificationDocument>(ReportsSenderImagesAccessor.Error.Small);
            imageMap.Add<DeliveryNotificationDocument>(ReportsSenderImagesAccessor.StatusSendWithReceipt.Small);
            imageMap.Add<AcceptanceResultPositiveDocument>(ReportsSenderImagesAccessor.StatusSendWithReceipt.Small);
            imageMap.Add<AcceptanceResultNegativeDocument>(ReportsSenderImagesAccessor.Error.Small);
            imageMap.Add<ProcessingResultPositiveDocument>(ReportsSenderImagesAccessor.Successful.Small);
            imageMap.Add<ProcessingResultNegativeDocument>(ReportsSenderImagesAccessor.Warning.Small);

            imageMap.Add<AcceptanceResult2NdflProtocolDocument>(ReportsSenderImagesAccessor.DocumentTypeProtocol.Small);
            imageMap.Add<AcceptanceResult2NdflRegistryDocument>(ReportsSenderImagesAccessor.AcceptanceResult2NdflRegistry.Small);

            imageMap.Add<Confirmation>(ReportsSenderImagesAccessor.DocumentTypeConfirmation.Small);
            imageMap.Add<Protocol>(ReportsSenderImagesAccessor.DocumentTypeProtocol.Small);
            imageMap.Add<FnsGprNotification>(ReportsSenderImagesAccessor.DocumentTypeProtocol.Small);

            return imageMap;
        }

        private TreeNode[] GetNodes(IMNSReportDC dc, IImageCollectionExtended imageCollection)
        {
            // AddNodes is given a null parent, so the documents, taken in the order
            // MNSReportDCDocumentsOrder returns them, become top-level nodes.
            var builder = CreateBuilder(ImageMap, imageCollection);
            var order = new MNSReportDCDocumentsOrder();
            builder.AddNodes(null, dc, order.GetDocuments(), true);
            return builder.GetNodes();
        }

        private TreeNode[] GetNodes(IFns534ReportDC dc, IImageCollectionExtended imageCollection)
        {
            var builder = new DocumentsStagesTreeBuilder(ImageMap, imageCollection);
            var order = new Fns534DCDocumentsOrder();
            // The array order is also the display order of stages 1, 2 and 3. Each entry pairs the
            // status-derived StageInfo with the documents the order lists for that stage number.
            var stagesInfo = new[] {GetFirstStage(dc, order), GetSecondStage(dc, order), GetThirdStage(dc, order)};
            return builder.CreateStagesNodes(dc, stagesInfo);
        }

        /// <summary>
        /// The three Get*Stage helpers share one pattern: build the status part, then attach the
        /// documents whose stage number matches the StageInfo's own number.
        /// </summary>
        private static StageInfo GetFirstStage(IFns534ReportDC dc, DCDocumentsOrder order)
        {
            var stage = GetFirstStageInfo(dc);
            stage.DocumentOrderedList = order.GetDocumentsOfStage(1);
            return stage;
        }

        private static StageInfo GetSecondStage(IFns534ReportDC dc, DCDocumentsOrder order)
        {
            var stage = GetSecondStageInfo(dc);
            stage.DocumentOrderedList = order.GetDocumentsOfStage(2);
            return stage;
        }

        private static StageInfo GetThirdStage(IFns534ReportDC dc, DCDocumentsOrder order)
        {
            var stage = GetThirdStageInfo(dc);
            stage.DocumentOrderedList = order.GetDocumentsOfStage(3);
            return stage;
        }

        /// <summary>
        /// Only statuses up to the point of sending are told apart here. Any status not listed,
        /// such as Sending or Done, falls to the default and shows stage 1 as green with the "sent
        /// to the inspectorate" caption.
        /// </summary>
        private static StageInfo GetFirstStageInfo(IFns534ReportDC dc)
        {
            switch (dc.Fns534Status)
            {
                case Fns534ReportDCStatus.New:
                    return new StageInfo(1, dcStages.DCStagesImages.FirstGray, "Отчет загружен и готов к проверке");
                case Fns534ReportDCStatus.InProcessing:
                    return new StageInfo(1, dcStages.DCStagesImages.FirstGray, "Отчет проверяется");
                case Fns534ReportDCStatus.ReadyButInvalid:
                    return new StageInfo(1, dcStages.DCStagesImages.FirstYellow, "Отчет готов к отправке, есть замечания");
                case Fns534ReportDCStatus.InvalidFormat:
                    // The extra true argument appears on every red state in all three stages.
                    return new StageInfo(1, dcStages.DCStagesImages.FirstRed, "Обнаружены ошибки. Исправьте их и загрузите отчет заново", true);
                case Fns534ReportDCStatus.ReadyToSend:
                    return new StageInfo(1, dcStages.DCStagesImages.FirstGreen, "Отчет готов к отправке");
                default:
                    return new StageInfo(1, dcStages.DCStagesImages.FirstGreen, "Отчет отправлен в инспекцию");
            }
        }

        private static StageInfo GetSecondStageInfo(IFns534ReportDC dc)
        {
            var status = dc.Fns534Status;
            // A status declared before Sending means the report has not reached this stage yet, so
            // it shows the light gray image with GrayText caption colour.
            if (status < Fns534ReportDCStatus.Sending)
                return new StageInfo(2, dcStages.DCStagesImages.SecondGrayLight, "Получение отчета инспекцией", SystemColors.GrayText);
            if (status == Fns534ReportDCStatus.Sending) return new StageInfo(2, dcStages.DCStagesImages.SecondGray, "Ожидание получения отчета инспекцией");
            if (status == Fns534ReportDCStatus.SendingFailed) return new StageInfo(2, dcStages.DCStagesImages.SecondRed, "При получении отчета инспекцией произошла ошибка", true);
            // Every remaining status reaches this line, since Sending and SendingFailed were
            // handled above, and shows as green "received by the inspectorate".
            return new StageInfo(2, dcStages.DCStagesImages.SecondGreen, "Отчет получен инспекцией");
        }

        private static StageInfo GetThirdStageInfo(IFns534ReportDC dc)
        {
            // A status declared before Sent_WorkingOut greys out stage 3 in the same way stage 2
            // is greyed before Sending.
            if (dc.Fns534Status < Fns534ReportDCStatus.Sent_WorkingOut)
                return new StageInfo(3, dcStages.DCStagesImages.ThirdGrayLight, "Обработка отчета инспекцией", SystemColors.GrayText);
            switch (dc.Fns534Status)
            {
                case Fns534ReportDCStatus.Sent_WorkingOut:
                        return new StageInfo(3, dcStages.DCStagesImages.ThirdGray, "Ожидание обработки отчета инспекцией");
                case Fns534ReportDCStatus.Sent_WaitingProcessingResults:
                    return new StageInfo(3, dcStages.DCStagesImages.ThirdGray, "Ожидание результатов обработки");
                case Fns534ReportDCStatus.Rejected:
                    return new StageInfo(3, dcStages.DCStagesImages.ThirdRed, "Отчет не принят. Исправьте ошибки и отправьте отчет снова", true);
                case Fns534ReportDCStatus.Accepted_WaitingProtocols:
                    return new StageInfo(3, dcStages.DCStagesImages.ThirdGreen, "Отчет принят");
                case Fns534ReportDCStatus.Accepted_CanGetProtocols:
                    return new StageInfo(3, dcStages.DCStagesImages.ThirdYellow, "Чтобы узнать, принят отчет или нет, проверьте протокол");
                // Done splits on ProcessingResultNegative. A non-null value gives yellow with the
                // "accepted, clarifications required" caption, and null gives red "not accepted"
                // with the true flag.
                case Fns534ReportDCStatus.Done:
                    if (dc.ProcessingResultNegative != null) return new StageInfo(3, dcStages.DCStagesImages.ThirdYellow, "Отчет принят, требуются уточнения");
                    return new StageInfo(3, dcStages.DCStagesImages.ThirdRed, "Отчет не принят", true);
                default:
                    // A status at or after Sent_WorkingOut that is not listed above ends up here
                    // and throws.
                    throw new ArgumentOutOfRangeException("неизвестный статус ДО-та");
            }
        }
    }
}

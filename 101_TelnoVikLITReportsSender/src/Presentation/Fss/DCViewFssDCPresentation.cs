/*
 * Builds the three-stage tree shown for one FSS circulation: checking the report, delivery to the
 * fund, and processing by the fund. Each stage gets an image and caption chosen from the
 * circulation's status, plus the documents that FssDCDocumentsOrder assigns to that stage number.
 * A static-method image map tells the tree builder which icon to use per document type. As the
 * status advances, stages move from light grey to grey and then to green or red.
 */
#region

using System.Drawing;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fss;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Images;
using TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders;
using TelnoVik.LIT.ReportsSender.Properties;
using dcStages = TelnoVik.LIT.ReportsSender.Images.dcStages;

#endregion

namespace TelnoVik.LIT.ReportsSender.Presentation.Fss
{
    internal class DCViewFssDCPresentation : DCViewPresentation
    {
        public DCViewFssDCPresentation()
            : base(GetMap())
        {
        }

        /// <summary>
        /// ImageMap is the map that GetMap handed to the base constructor. A single order object
        /// serves all three stages, so every stage draws from the same document ordering. Non-FSS
        /// circulations fail at the cast.
        /// </summary>
        public override TreeNode[] CreateNodes(IImageCollectionExtended imageCollection, IDC dc)
        {
            var builder = new DocumentsStagesTreeBuilder(ImageMap, imageCollection);
            var fssDC = (IFssDC)dc;
            var order = new FssDCDocumentsOrder(fssDC);
            return builder.CreateStagesNodes(fssDC, GetFirstStage(fssDC, order), GetSecondStage(fssDC, order), GetThirdStage(fssDC, order));
        }

        protected override bool ShowTreePlusMinus { get { return false; } }

        /// <summary>
        /// The map is built per presentation instance. Both error document types share the Error
        /// icon. Check documents get an icon computed from their own counts rather than a fixed
        /// one.
        /// </summary>
        private static IDocumentImageMap GetMap()
        {
            IDocumentImageMap map = new DocumentImageMap();
            map.Add<FssReportDocument>(ReportsSenderImagesAccessor.DocumentTypeReport.Small);
            map.Add<PrintedFormDocument>(document => dcPresentationImageProvider.GetPrintedFormImage((PrintedFormDocument)document));
            map.Add<CheckDocument>(document => GetCheckImage((CheckDocument)document));
            map.Add<FssReportConfirmationDocument>(ReportsSenderImagesAccessor.DocumentTypeConfirmation.Small);
            map.Add<FssErrorDocument>(ReportsSenderImagesAccessor.Error.Small);
            map.Add<FssReceiptDocument>(ReportsSenderImagesAccessor.DocumentTypeProtocol.Small);
            map.Add<FssErrorReceiptDocument>(ReportsSenderImagesAccessor.Error.Small);
            return map;
        }

        /// <summary>
        /// Errors take precedence over warnings: a check with 2 errors and 5 warnings gets the
        /// error icon. The OK icon appears only when both counts are zero or below.
        /// </summary>
        private static Image GetCheckImage(CheckDocument check)
        {
            if(check.Errors > 0)
                return ReportsSenderImagesAccessor.ProviderProtocolError.Small;
            if(check.Warnings > 0)
                return ReportsSenderImagesAccessor.ProviderProtocolWarning.Small;
            return ReportsSenderImagesAccessor.ProviderProtocolOK.Small;
        }

        /// <summary>
        /// The number passed to GetDocumentsOfStage matches the stage number given to StageInfo by
        /// GetFirstStageInfo. Both are 1, and the second and third stage methods follow the same
        /// pairing with 2 and 3.
        /// </summary>
        private static StageInfo GetFirstStage(IFssDC dc, DCDocumentsOrder order)
        {
            var stageInfo = GetFirstStageInfo(dc);
            stageInfo.DocumentOrderedList = order.GetDocumentsOfStage(1);
            return stageInfo;
        }

        private static StageInfo GetSecondStage(IFssDC dc, FssDCDocumentsOrder order)
        {
            var stageInfo = GetSecondStageInfo(dc);
            stageInfo.DocumentOrderedList = order.GetDocumentsOfStage(2);
            return stageInfo;
        }

        private static StageInfo GetThirdStage(IFssDC dc, FssDCDocumentsOrder order)
        {
            var stageInfo = GetThirdStageInfo(dc);
            stageInfo.DocumentOrderedList = order.GetDocumentsOfStage(3);
            return stageInfo;
        }

        /// <summary>
        /// Every status past Ok, including NotDelivered and NotAccepted, falls to the default green
        /// "sent to the fund" caption, because once a report is sent the check stage is done. Only
        /// the Error case passes the extra true argument.
        /// </summary>
        private static StageInfo GetFirstStageInfo(IFssDC dc)
        {
            switch(dc.Status)
            {
            case FssDCStatus.Prepared:
                return new StageInfo(1, dcStages.DCStagesImages.FirstGray, "Отчет готов к проверке");
            case FssDCStatus.Warning:
                return new StageInfo(1, dcStages.DCStagesImages.FirstYellow, "Отчет готов к отправке, есть замечания");
            case FssDCStatus.Error:
                return new StageInfo(1, dcStages.DCStagesImages.FirstRed, "Обнаружены ошибки. Исправьте их и загрузите отчет заново", true);
            case FssDCStatus.Ok:
                return new StageInfo(1, dcStages.DCStagesImages.FirstGreen, "Отчет готов к отправке");
            default:
                return new StageInfo(1, dcStages.DCStagesImages.FirstGreen, "Отчет отправлен в фонд");
            }
        }

        /// <summary>
        /// Statuses before sending show a light-grey icon with GrayText, Sent shows plain grey
        /// while waiting, and NotDelivered shows red. The default, covering Delivered, Accepted,
        /// NotAccepted and any unlisted status, shows green. For example, a Sent circulation shows
        /// stage 1 green, stage 2 grey and stage 3 light grey.
        /// </summary>
        private static StageInfo GetSecondStageInfo(IFssDC dc)
        {
            switch(dc.Status)
            {
            case FssDCStatus.Prepared:
            case FssDCStatus.Error:
            case FssDCStatus.Warning:
            case FssDCStatus.Ok:
                return new StageInfo(2, dcStages.DCStagesImages.SecondGrayLight, "Получение отчета фондом", SystemColors.GrayText);
            case FssDCStatus.Sent:
                return new StageInfo(2, dcStages.DCStagesImages.SecondGray, "Получение отчета фондом");
            case FssDCStatus.NotDelivered:
                return new StageInfo(2, dcStages.DCStagesImages.SecondRed, "Отчет не доставлен в фонд", true);
            default:
                return new StageInfo(2, dcStages.DCStagesImages.SecondGreen, "Отчет доставлен в фонд");
            }
        }

        /// <summary>
        /// Stage 3 stays light grey through Sent and turns plain grey once a delivery result
        /// exists, even for NotDelivered. An unlisted status throws here, so CreateNodes fails for
        /// it even though the first two stages fall back to defaults.
        /// </summary>
        private static StageInfo GetThirdStageInfo(IFssDC dc)
        {
            switch(dc.Status)
            {
            case FssDCStatus.Prepared:
            case FssDCStatus.Error:
            case FssDCStatus.Warning:
            case FssDCStatus.Ok:
            case FssDCStatus.Sent:
                return new StageInfo(3, dcStages.DCStagesImages.ThirdGrayLight, "Обработка отчета фондом", SystemColors.GrayText);
            case FssDCStatus.Delivered:
            case FssDCStatus.NotDelivered:
                return new StageInfo(3, dcStages.DCStagesImages.ThirdGray, "Обработка отчета фондом");
            case FssDCStatus.Accepted:
                return new StageInfo(3, dcStages.DCStagesImages.ThirdGreen, "Отчет принят фондом");
            case FssDCStatus.NotAccepted:
                return new StageInfo(3, dcStages.DCStagesImages.ThirdRed, "Отчет не принят фондом");
            default:
                throw new System.ArgumentOutOfRangeException(string.Format("Неизвестный статус документооборота ФСС: '{0}'", dc.Status), "Status");
            }
        }
    }
}

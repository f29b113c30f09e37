/*
 * Turns a statistical report's workflow status into the banner shown above it: one message and one
 * visual style per status, with no help link. The switch picks the text and style. An archive
 * notice is then put in front of any of them. For the rejected-after-processing case, the name of
 * the document the user is told to open is taken from the report's latest error-protocol document.
 */
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.StatReport;
using static TelnoVik.LIT.ReportsSender.Views.BannerView;

namespace TelnoVik.LIT.ReportsSender.Presentation.StatReportDCPresentation
{
    public class BannerViewStatReportDCPresentation : BannerViewPresentation
    {
        /// <summary>
        /// Every branch assigns both out values, so the method never leaves them unset. A status
        /// the switch doesn't list gets empty text and the neutral style.
        /// </summary>
        public override void GetDescriptionForDC(IDC dc, out Style style, out string text, out string helplink)
        {
            helplink = null;

            var statDC = (IStatReportDC)dc;
            switch (statDC.Status)
            {
            case StatReportDCStatus.New:
                text = "Перед отправкой проверьте этот отчет (нажмите на кнопку «Проверить»).";
                style = Style.NeutralStyle;
                break;
            case StatReportDCStatus.Errors:
                text = "Отчет нельзя отправить.\nОтчет содержит ошибки (см. \"Результат проверки спецоператора\").";
                style = Style.ErrorStyle;
                break;
            case StatReportDCStatus.Warnings:
                text = "Отчет с предупреждениями (см. \"Результат проверки спецоператора\").\nЕсли предупреждения несущественны, отправьте отчет.";
                style = Style.WarningStyle;
                break;
            case StatReportDCStatus.CheckedOK:
                text = "Отчет полностью корректный, его можно отправить.";
                style = Style.OKStyle;
                break;
            case StatReportDCStatus.Sent:
                text = "Отчет отправлен в инспекцию. Документ «Подтверждение даты отправки» подтверждает факт и время отправки отчета в инспекцию.";
                style = Style.OKStyle;
                break;
            case StatReportDCStatus.Delivered:
                text = "Отчет получен инспекцией.";
                style = Style.OKStyle;
                break;
            case StatReportDCStatus.Treatment:
                text = "Отчет не принят. Подробная информация содержится в документе «Сообщение об ошибке». Передача отчета завершена.";
                style = Style.ErrorStyle;
                break;
            case StatReportDCStatus.Processed:
                text = "Отчет принят. Передача отчета завершена.";
                style = Style.OKStyle;
                break;
            case StatReportDCStatus.NotProcessed:
                // The document name is looked up at call time, so the message names whichever
                // error-protocol document is newest on this report.
                text = "Отчет не принят. Подробная информация содержится в документе «" + GetErrorDocumentName(dc) + "». Передача отчета завершена.";
                style = Style.ErrorStyle;
                break;
            default:
                text = string.Empty;
                style = Style.NeutralStyle;
                break;
            }

            // This runs after the switch, so the archive line is put in front of every status
            // message. For an archived Processed report the text becomes "Отчет находится в
            // архиве.\nОтчет принят. Передача отчета завершена.". For an unlisted status the
            // result is the archive line followed by a bare newline.
            if(dc.IsArchived)
            {
                text = "Отчет находится в архиве.\n" + text;
            }
        }

        protected override string DCName
        {
            get { return "отчет"; }
        }

        /// <summary>
        /// Returns the UserType of the newest IStatReportErrorProtocolDocument on the report. If
        /// there is no such document, or its UserType is null, the fixed fallback name is used
        /// instead.
        /// </summary>
        private string GetErrorDocumentName(IDC dc)
        {
            var errorProtocolDocument = dc.FindLatestDocument<IStatReportErrorProtocolDocument>();
            return errorProtocolDocument?.UserType ?? "Уведомление об отказе";
        }
    }
}

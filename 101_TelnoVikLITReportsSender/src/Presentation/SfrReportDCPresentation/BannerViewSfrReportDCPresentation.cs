/*
 * Chooses the banner text and style for an SFR report circulation by switching on its status.
 * Error and Rejected get the error style, Accepted gets the OK style, and every other status shows
 * its enum description in the neutral style. The help link is always null.
 */
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.SfrReport;
using TelnoVik.LIT.KELite.Tools.EnumDescription;
using TelnoVik.LIT.ReportsSender.Views;

namespace TelnoVik.LIT.ReportsSender.Presentation.SfrReportDCPresentation
{
    internal class BannerViewSfrReportDCPresentation : BannerViewPresentation
    {
        #region Overriden members

        public override void GetDescriptionForDC(IDC dc, out BannerView.Style style, out string text, out string helplink)
        {
            helplink = null;
            // The cast throws InvalidCastException for any circulation that is not an
            // ISfrReportDC.
            var sfrReport = (ISfrReportDC)dc;
            switch (sfrReport.Status)
            {
            case SfrReportDCStatus.Error:
                text = "При отправке произошла ошибка. Подробная информация содержится в документе «Сообщение об ошибке».\n"
                       + "Исправьте ошибки, добавьте отчет заново и повторите отправку, либо обратитесь в техподдержку.\n"
                       + "Этот отчет можно перенести в Архив – меню «Файл / Архивировать».";
                style = BannerView.Style.ErrorStyle;
                break;
            case SfrReportDCStatus.Rejected:
                text = "Отчет СФР не принят";
                style = BannerView.Style.ErrorStyle;
                break;
            case SfrReportDCStatus.Accepted:
                text = "Отчет СФР принят";
                style = BannerView.Style.OKStyle;
                break;
            // Every status without a case of its own falls here. New statuses therefore get
            // EnumDescriptor's text in the neutral style without any change to the switch.
            default:
                text = EnumDescriptor.GetEnumDescription(sfrReport.Status);
                style = BannerView.Style.NeutralStyle;
                break;
            }
        }

        protected override string DCName
        {
            get { return "отчет"; }
        }

        #endregion
    }
}

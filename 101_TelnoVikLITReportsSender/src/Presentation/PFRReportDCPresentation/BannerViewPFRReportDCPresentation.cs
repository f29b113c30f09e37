/*
 * Chooses the banner text and style for a PFR report document circulation from its status. Error
 * and Refused get the error style, Confirmed gets the OK style, and every other status shows its
 * enum description in the neutral style. The help link is always null.
 */
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Tools.EnumDescription;
using TelnoVik.LIT.ReportsSender.Views;

namespace TelnoVik.LIT.ReportsSender.Presentation.PFRReportDCPresentation
{
    internal class BannerViewPFRReportDCPresentation : BannerViewPresentation
    {
        #region Overriden members

        public override void GetDescriptionForDC(IDC dc, out BannerView.Style style, out string text, out string helplink)
        {
            helplink = null;
            // The cast throws InvalidCastException for any circulation that is not an
            // IPFRReportDC, so this presenter may only be given PFR report circulations.
            var pfrReportDC = (IPFRReportDC)dc;
            if(pfrReportDC.StatusEnum == PFRReportDCStatus.Error)
            {
                text = "При отправке произошла ошибка. Подробная информация содержится в документе «Сообщение об ошибке».\n"
                       + "Исправьте ошибки, добавьте сведения заново и повторите отправку, либо обратитесь в техподдержку.\n"
                       + "Эти сведения можно перенести в Архив – меню «Файл / Архивировать».";
                style = BannerView.Style.ErrorStyle;
            }
            else if(pfrReportDC.StatusEnum == PFRReportDCStatus.Refused)
            {
                text = "Сведения ПФР не приняты";
                style = BannerView.Style.ErrorStyle;
            }
            else if(pfrReportDC.StatusEnum == PFRReportDCStatus.Confirmed)
            {
                text = "Сведения ПФР приняты";
                style = BannerView.Style.OKStyle;
            }
            else
            {
                // This is the fallback for every status not matched above. A status added later
                // still gets whatever text EnumDescriptor returns for it, with no change needed
                // here.
                text = EnumDescriptor.GetEnumDescription(pfrReportDC.StatusEnum);
                style = BannerView.Style.NeutralStyle;
            }
        }

        protected override string DCName
        {
            get { return "сведения"; }
        }

        #endregion
    }
}

/*
 * Combo box typed to ReportDocumentType values, adding no members.
 */
using TelnoVik.LIT.ReportsSender.Gui;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Standart
{
    public class ComboBoxReportDocumentType:ComboBoxUserFriendly<ReportDocumentType>
    {
    }
}

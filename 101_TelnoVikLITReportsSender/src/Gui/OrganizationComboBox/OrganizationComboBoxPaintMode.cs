/*
 * Drawing modes for the organization combo box; TwoLine is the zero default.
 */
namespace TelnoVik.LIT.ReportsSender.Gui.OrganizationComboBox
{
    public enum OrganizationComboBoxPaintMode
    {
        TwoLine = 0,
        AutoLines
    }
}

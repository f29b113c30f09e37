/*
 * Icon anchoring options, Top or Center; Top is zero and thus the default.
 */
namespace TelnoVik.LIT.ReportsSender.Views.MessageViews
{
    public enum IconAnchor
    {
        Top,
        Center
    }
}

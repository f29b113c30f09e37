/*
 * Tells whether an AutoEllipsis label is cutting its text because its preferred width exceeds its
 * actual width.
 */
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    public static class LabelExtensions
    {
        public static bool IsShowingEllipsis(this Label label)
        {
            return label.AutoEllipsis && (label.PreferredWidth > label.Width);
        }
    }
}

/*
 * Applies a regular, italic, bold or bold italic font to a control; each method takes a
 * scaleFactor that defaults to 1.
 */
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Fonts
{
    public interface IModernFontApplier
    {
        void ApplyRegularTo(Control control, float scaleFactor = 1);
        void ApplyItalicTo(Control control, float scaleFactor = 1);
        void ApplyBoldTo(Control control, float scaleFactor = 1);
        void ApplyBoldItalicTo(Control control, float scaleFactor = 1);
    }
}

using System;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Fonts
{
    /// <summary>
    /// Gives a control (and the controls in it that keep its font) the program's modern font: the first of the modern
    /// sans-serif families installed (Segoe UI on Windows), otherwise the control's own family, in the style asked and
    /// its present size times the factor.
    /// </summary>
    public class ModernFontApplier : IModernFontApplier
    {
        private static readonly string[] modernFamilies = {"Segoe UI", "Open Sans", "Noto Sans", "DejaVu Sans"};
        private static readonly Lazy<string> installedModernFamily = new Lazy<string>(() =>
            {
                using (var installed = new InstalledFontCollection())
                {
                    var names = installed.Families.Select(family => family.Name).ToList();
                    return modernFamilies.FirstOrDefault(names.Contains);
                }
            });

        public void ApplyRegularTo(Control control, float scaleFactor = 1) => Apply(control, FontStyle.Regular, scaleFactor);

        public void ApplyItalicTo(Control control, float scaleFactor = 1) => Apply(control, FontStyle.Italic, scaleFactor);

        public void ApplyBoldTo(Control control, float scaleFactor = 1) => Apply(control, FontStyle.Bold, scaleFactor);

        public void ApplyBoldItalicTo(Control control, float scaleFactor = 1) => Apply(control, FontStyle.Bold | FontStyle.Italic, scaleFactor);

        private static void Apply(Control control, FontStyle style, float scaleFactor)
        {
            if (control == null) throw new ArgumentNullException(nameof(control));
            var family = installedModernFamily.Value ?? control.Font.FontFamily.Name;
            control.Font = new Font(family, control.Font.SizeInPoints * scaleFactor, style, GraphicsUnit.Point);
        }
    }
}

/*
 * A Label that sets ClearType grid-fitted text rendering on its paint surface before the standard
 * label painting runs.
 */
using System.Drawing.Text;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    public class ClearTypeLabel : Label
    {
        protected override void OnPaint(PaintEventArgs pe)
        {
            pe.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            base.OnPaint(pe);
        }
    }
}

/*
 * A LinkLabel that sets ClearType grid-fitted text rendering on the paint Graphics before base
 * painting draws the link text.
 */
using System.Drawing.Text;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    public class ClearTypeLinkLabel : LinkLabel
    {
        protected override void OnPaint(PaintEventArgs pe)
        {
            pe.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            base.OnPaint(pe);
        }
    }
}

/*
 * A text control with no background of its own: the transparent extended style and an empty
 * OnPaintBackground let whatever lies beneath show through. The text is drawn directly with GDI+
 * in the fore colour, both in OnPaint and after every WM_PAINT the base class handles. Changing
 * Text, Font, RightToLeft or TextAlign recreates the window handle instead of only invalidating.
 * This way the new value is drawn on a fresh window, and no stale text is left underneath it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    public class TransparentLabel : Control
    {
        public TransparentLabel()
        {
            TabStop = false;
        }

        protected override CreateParams CreateParams
        {
            get
            {
                var createParams = base.CreateParams;
                createParams.ExStyle |= 0x00000020; //WS_EX_TRANSPARENT
                return createParams;
            }
        }

        /// <summary>
        /// Left empty so no background is erased, and the parent's pixels stay visible under the
        /// text.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            DrawText();
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if(m.Msg == 0x000F)
                DrawText();
        }

        private void DrawText()
        {
            // Draws through CreateGraphics rather than the paint event's Graphics, so both callers
            // share one drawing path.
            using(Graphics gr = CreateGraphics())
            using(SolidBrush brush = new SolidBrush(ForeColor))
            {
                SizeF size = gr.MeasureString(Text, Font);
                // x starts at -1, the left-edge position used below, and y starts at 0, which the
                // Top rows keep.
                float x = -1;
                float y = 0;
                switch(textAlign)
                {
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    // For example, a 20-pixel-high control with 14-pixel-high text gives y = 3.
                    y = (Height - size.Height)/2;
                    break;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    y = Height - size.Height;
                    break;
                }
                switch(textAlign)
                {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    // With RightToLeft.Yes the Left and Right groups swap, so left-aligned text is
                    // pushed to the right edge.
                    if(RightToLeft == RightToLeft.Yes)
                        x = Width - size.Width;
                    else
                        x = -1;
                    break;
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    // A 100-pixel-wide control with 40-pixel-wide text gives x = 30. Text wider
                    // than the control gets a negative x and is cut off on both sides.
                    x = (Width - size.Width)/2;
                    break;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    if(RightToLeft == RightToLeft.Yes)
                        x = -1;
                    else
                        x = Width - size.Width;
                    break;
                }
                gr.DrawString(Text, Font, brush, x, y);
            }
        }

        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                RecreateHandle();
            }
        }

        public override RightToLeft RightToLeft
        {
            get { return base.RightToLeft; }
            set
            {
                base.RightToLeft = value;
                RecreateHandle();
            }
        }

        public override Font Font
        {
            get { return base.Font; }
            set
            {
                base.Font = value;
                RecreateHandle();
            }
        }

        private ContentAlignment textAlign = ContentAlignment.TopLeft;

        public ContentAlignment TextAlign
        {
            get { return textAlign; }
            set
            {
                textAlign = value;
                RecreateHandle();
            }
        }

    }
}

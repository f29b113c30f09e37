/*
 * Paints the cue by hand for text boxes shown without visual styles. On a paint message, if the
 * box is empty, unfocused and has a cue, it blanks the client area in the back colour and draws
 * the cue in gray over it. UpdateCue only forces a repaint, so both showing and hiding the cue go
 * through that paint path.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui.CueTextBox
{
    class OwnerDrawStrategy : ICuePaintStrategy
    {
        public OwnerDrawStrategy([NotNull] TextBoxWithCue textBoxWithCue)
        {
            if (textBoxWithCue == null)
                throw new ArgumentNullException("textBoxWithCue");
            this.textBoxWithCue = textBoxWithCue;
        }

        public void HandleWndProc(Message message)
        {
            // 0xF is the Win32 WM_PAINT message; because TextBoxWithCue calls this after base
            // processing, the cue is drawn over what the text box has just painted.
            if (message.Msg == 0xF && NeedDrawCue)
            {
                Graphics graphics = textBoxWithCue.CreateGraphics();
                var surfaceRectangle = textBoxWithCue.ClientRectangle;
                // Insets the area by one pixel per side to leave the border alone: a 100×20 client
                // area becomes 98×18 at (1,1), and a size of 0 or 1 is left unchanged.
                surfaceRectangle.Location = new Point(surfaceRectangle.X + 1, surfaceRectangle.Y + 1);
                if (surfaceRectangle.Width > 1)
                    surfaceRectangle.Width -= 2;
                if (surfaceRectangle.Height > 1)
                    surfaceRectangle.Height -= 2;
                using (var brush = new SolidBrush(textBoxWithCue.BackColor))
                    graphics.FillRectangle(brush, surfaceRectangle);
                graphics.DrawString(textBoxWithCue.Cue,
                                    textBoxWithCue.Font,
                                    SystemBrushes.GrayText,
                                    surfaceRectangle.X,
                                    surfaceRectangle.Y,
                                    StringFormat.GenericTypographic);
                graphics.Dispose();
            }
        }

        public void UpdateCue()
        {
            textBoxWithCue.Refresh();
        }

        private bool NeedDrawCue
        {
            get
            {
                return string.IsNullOrEmpty(textBoxWithCue.Text) &&
                       !string.IsNullOrEmpty(textBoxWithCue.Cue) &&
                       !textBoxWithCue.Focused;
            }
        }

        private readonly TextBoxWithCue textBoxWithCue;
    }
}

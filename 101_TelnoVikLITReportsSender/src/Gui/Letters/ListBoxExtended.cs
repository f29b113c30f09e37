using System.Drawing;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    /// <summary>A list that tells, in its middle, what it would hold while it holds nothing.</summary>
    public class ListBoxExtended : ListBox
    {
        private const int WM_PAINT = 0x000F;
        private string emptyListMessage = string.Empty;

        public ListBoxExtended()
        {
            // The message is centred on the client area, so a resize has to repaint it all.
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public string EmptyListMessage
        {
            get => emptyListMessage;
            set
            {
                emptyListMessage = value ?? string.Empty;
                // Repaints so a new message, or an empty one, shows at once.
                Invalidate();
            }
        }

        protected override void WndProc(ref Message m)
        {
            // The list paints first and the message is drawn over it; in the other order the
            // list's painting would cover the message.
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT && Items.Count == 0 && emptyListMessage.Length > 0)
                using (var graphics = CreateGraphics())
                    TextRenderer.DrawText(graphics, emptyListMessage, Font, ClientRectangle, SystemColors.GrayText,
                                          TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        }
    }
}

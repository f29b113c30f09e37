using System.Drawing;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    /// <summary>A list box that, while it has no items, shows a message in grey in its middle.</summary>
    public class ListBoxExtended : ListBox
    {
        public ListBoxExtended()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public string EmptyListMessage
        {
            get => emptyListMessage;
            set
            {
                emptyListMessage = value ?? string.Empty;
                Invalidate();
            }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WmPaint && Items.Count == 0 && emptyListMessage.Length > 0)
            {
                using (var graphics = CreateGraphics())
                    TextRenderer.DrawText(graphics, emptyListMessage, Font, ClientRectangle, SystemColors.GrayText,
                                          TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
            }
        }

        private const int WmPaint = 0x000F;
        private string emptyListMessage = string.Empty;
    }
}

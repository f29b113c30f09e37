using System.Drawing;

namespace TelnoVik.LIT.ReportsSender.Gui.CueTextBox
{
    /// <summary>
    /// Owner-drawn lists and combo boxes paint their own item background with it, since
    /// DrawItemEventArgs.DrawBackground keeps the system highlight whatever colour the item wants.
    /// </summary>
    public static class ListBoxHelper
    {
        public static void FixedDrawBackground(Graphics graphics, Color color, Rectangle bounds)
        {
            using (var brush = new SolidBrush(color))
                graphics.FillRectangle(brush, bounds);
        }
    }
}

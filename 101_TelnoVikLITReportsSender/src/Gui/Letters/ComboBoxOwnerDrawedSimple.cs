/*
 * Owner-drawn combo box that paints each item as its ToString text, using the item's foreground
 * color. An Index of -1 means there is no item to draw, so nothing is painted. The brush is
 * disposed after each item.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    public class ComboBoxOwnerDrawedSimple : ComboBox
    {
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if(e.Index < 0)
                return;
            e.DrawBackground();
            e.DrawFocusRectangle();
            using(var brush = new SolidBrush(e.ForeColor))
            {
                var item = Items[e.Index];
                e.Graphics.DrawString(item.ToString(), Font, brush, e.Bounds);
            }
        }
    }
}

using System;
using System.Linq;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    /// <summary>A combo box whose list, when it opens, is as wide as its longest item (never narrower than the box).</summary>
    public class ComboBoxAutoWidth : ComboBox
    {
        protected override void OnDropDown(EventArgs e)
        {
            using (var graphics = CreateGraphics())
            {
                var widest = Items.Cast<object>().Select(item => (int)Math.Ceiling(graphics.MeasureString(GetItemText(item), Font).Width)).DefaultIfEmpty(0).Max();
                var scrollBar = Items.Count > MaxDropDownItems ? SystemInformation.VerticalScrollBarWidth : 0;
                DropDownWidth = Math.Max(Width, widest + scrollBar + 4);
            }
            base.OnDropDown(e);
        }
    }
}

using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui.FlickerFreeControls
{
    /// <summary>
    /// TableLayoutPanel painted through an off-screen buffer, so a relayout of many child controls does not
    /// flicker.
    /// </summary>
    public class FlickerFreeTableLayoutPanel : TableLayoutPanel
    {
        public FlickerFreeTableLayoutPanel()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
            UpdateStyles();
        }
    }
}

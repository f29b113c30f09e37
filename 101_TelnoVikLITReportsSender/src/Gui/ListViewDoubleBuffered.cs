/*
 * ListView with optimized double buffering switched on to reduce flicker while repainting.
 */
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    public class ListViewDoubleBuffered : ListView
    {

        public ListViewDoubleBuffered()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true); 
        }
    }
}

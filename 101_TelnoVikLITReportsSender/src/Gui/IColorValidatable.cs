/*
 * Event handler delegate taking a sender and ControlColorEventArgs.
 */
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    public delegate void ControlColorEventHandler(object sender, ControlColorEventArgs e);
}

/*
 * Mirrors members of a Windows Forms Form so code can drive a form through this interface; Closing
 * lets handlers cancel via CancelEventArgs.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Configurator
{
    public interface IForm : IWin32Window
    {
        event CancelEventHandler Closing;
        void Activate();
        void Close();
        DialogResult ShowDialog(IWin32Window parent);
        bool Visible { get; }
    }
}

/*
 * Internal strategy that receives window messages and updates a cue text.
 */
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui.CueTextBox
{
    interface ICuePaintStrategy
    {
        void HandleWndProc(Message message);
        void UpdateCue();
    }
}

using System;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui.TextBoxes
{
    /// <summary>
    /// Text box that does not paste by itself: Ctrl+V, Shift+Insert and the paste command raise
    /// Pasted with the clipboard text, and the owner decides where the text goes.
    /// </summary>
    public class ManualPasteTextBox : TextBox
    {
        public event EventHandler<ClipboardEventArgs> Pasted;

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.Control | Keys.V) || keyData == (Keys.Shift | Keys.Insert))
            {
                OnPasted();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_PASTE)
            {
                OnPasted();
                return;
            }
            base.WndProc(ref m);
        }

        private void OnPasted()
        {
            var text = Clipboard.ContainsText() ? Clipboard.GetText() : string.Empty;
            Pasted?.Invoke(this, new ClipboardEventArgs(text));
        }

        private const int WM_PASTE = 0x302;
    }
}

using System;
using System.Linq;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui.TextBoxes
{
    /// <summary>
    /// Cell text box that takes digits only: other typed characters are refused and pasted text
    /// keeps its digits. TextChanged is raised when a typed character changes the text.
    /// </summary>
    public class DigitalCellTextBox : CellTextBox, IDigitalCellTextBox
    {
        /// <summary>
        /// True when no cell holds a character.
        /// </summary>
        public bool IsEmpty
        {
            get { return InnerTextBoxList.All(textBox => string.IsNullOrEmpty(textBox.Text)); }
        }

        public bool MaskIsCompleted
        {
            get { return InnerTextBoxList.Count > 0 && InnerTextBoxList.All(textBox => !string.IsNullOrEmpty(textBox.Text)); }
        }

        protected override void TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Control characters (Backspace, Ctrl+C and the like) pass through.
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
                e.Handled = true;
            base.TextBox_KeyPress(sender, e);
        }

        protected override void TextBox_Pasted(object sender, ClipboardEventArgs clipboardEventArgs)
        {
            var digits = new string(clipboardEventArgs.ClipboardText.Where(char.IsDigit).ToArray());
            base.TextBox_Pasted(sender, new ClipboardEventArgs(digits));
        }

        protected override void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            base.TextBox_KeyUp(sender, e);
            if (Text != lastText)
                OnTextChanged(EventArgs.Empty);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            lastText = Text;
            base.OnTextChanged(e);
        }

        protected override void TextBox_GotFocus(object sender, EventArgs e)
        {
            // The cell's character is selected, so the next digit replaces it.
            (sender as TextBox)?.SelectAll();
            base.TextBox_GotFocus(sender, e);
        }

        private string lastText;
    }
}

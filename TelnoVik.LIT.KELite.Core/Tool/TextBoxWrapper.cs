// TelnoVik.LIT.KELite.Core.Tool: a text box that shows text with any kind of line ends line by line.
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.KELite.Core.Tool
{
    public class TextBoxWrapper : TextBox
    {
        /// <summary>Set with \n or \r line ends, kept with the \r\n that the text box breaks lines at.</summary>
        public override string Text
        {
            get => base.Text;
            set => base.Text = TextNormalizer.DeNormalizeLineEndings(value);
        }
    }
}

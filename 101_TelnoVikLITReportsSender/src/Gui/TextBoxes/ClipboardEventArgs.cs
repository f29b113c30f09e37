using System;

namespace TelnoVik.LIT.ReportsSender.Gui.TextBoxes
{
    /// <summary>
    /// The text the user asked to paste; empty when the clipboard held no text.
    /// </summary>
    public class ClipboardEventArgs : EventArgs
    {
        public ClipboardEventArgs([NotNull] string clipboardText)
        {
            ClipboardText = clipboardText ?? throw new ArgumentNullException(nameof(clipboardText));
        }

        [NotNull]
        public string ClipboardText { get; }
    }
}

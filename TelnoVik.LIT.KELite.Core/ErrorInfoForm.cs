// TelnoVik.LIT.KELite.Core: the window that tells the user about an error: what happened, the technical details behind a
// button (to copy for support), and a link to the help page about it where there is one.
using System;
using System.Drawing;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls;

namespace TelnoVik.LIT.KELite.Core
{
    public class ErrorInfoForm : Form
    {
        private const string defaultMessage = "Произошла ошибка";
        private readonly TextBox detailsTextBox;
        private readonly Button detailsButton;

        /// <summary>
        /// The constructor is private, so the window is only built and shown modally through
        /// ShowDialog.
        /// </summary>
        private ErrorInfoForm(string title, string message, string details, string helpLink)
        {
            // An empty title, as ShowException passes for an empty message, becomes the default
            // text.
            Text = string.IsNullOrEmpty(title) ? defaultMessage : title;
            FormBorderStyle = FormBorderStyle.Sizable;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(520, 150);
            MinimumSize = new Size(400, 180);

            // A maximum height of 0 leaves the height free, so the auto-sized label wraps at 500
            // pixels and grows downwards.
            var messageLabel = new Label {Text = message, Dock = DockStyle.Top, AutoSize = true, MaximumSize = new Size(500, 0), Padding = new Padding(12)};
            detailsTextBox = new TextBox
                {
                    Text = TextNormalizer.DeNormalizeLineEndings(details ?? ""), Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both,
                    WordWrap = false, Dock = DockStyle.Fill, Visible = false
                };
            // Right-to-left flow puts the first button added, OK, at the right edge, with Copy,
            // Details and the help link following leftwards.
            var buttons = new FlowLayoutPanel {Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Padding = new Padding(6)};
            var okButton = new Button {Text = "OK", DialogResult = DialogResult.OK, AutoSize = true};
            var copyButton = new Button {Text = "Копировать", AutoSize = true};
            detailsButton = new Button {Text = "Подробнее >>", AutoSize = true, Enabled = !string.IsNullOrEmpty(details)};
            // The copied text holds the message and the details even while the details are hidden;
            // true keeps it on the clipboard after the program exits.
            copyButton.Click += (sender, args) => Clipboard.SetDataObject(message + Environment.NewLine + detailsTextBox.Text, true);
            detailsButton.Click += (sender, args) => ToggleDetails();
            buttons.Controls.AddRange(new Control[] {okButton, copyButton, detailsButton});
            // The link appears only when HelpTopics yields an address for the topic.
            var helpUrl = string.IsNullOrEmpty(helpLink) ? null : HelpTopics.GetUrl(helpLink);
            if (helpUrl != null)
            {
                var helpLinkLabel = new LinkLabel {Text = "Справка", AutoSize = true, Padding = new Padding(0, 6, 0, 0)};
                helpLinkLabel.LinkClicked += (sender, args) => new Browser().TryOpen(helpUrl);
                buttons.Controls.Add(helpLinkLabel);
            }
            // The filling text box is added first so it docks last and takes only the space left
            // between the top label and the bottom buttons.
            Controls.Add(detailsTextBox);
            Controls.Add(messageLabel);
            Controls.Add(buttons);
            AcceptButton = okButton;
        }

        public static void ShowException(Exception exception) => ShowException(null, exception, null);

        public static void ShowException(string message, Exception exception) => ShowException(message, exception, null);

        /// <summary>The message (the error's own when none is given) with the whole error as the details.</summary>
        public static void ShowException(string message, Exception exception, IWin32Window owner)
        {
            // ShowException("Failed", ex) gives the title "Failed" and the text "Failed", a new
            // line and ex.Message; with no message both fall back to the error's message or the
            // default.
            var text = string.IsNullOrEmpty(message) ? exception?.Message ?? defaultMessage : message + Environment.NewLine + exception?.Message;
            // The details are the whole exception text, stack trace included, and its HelpLink
            // chooses the help topic.
            ShowDialog(message ?? defaultMessage, owner, text, exception?.ToString(), exception?.HelpLink);
        }

        /// <param name="helpLink">A help topic or a full address; none shows no help link.</param>
        public static void ShowDialog(string title, IWin32Window owner, string message, string exceptionData, string helpLink)
        {
            using (var form = new ErrorInfoForm(title, message, exceptionData, helpLink))
                form.ShowDialog(owner);
        }

        private void ToggleDetails()
        {
            detailsTextBox.Visible = !detailsTextBox.Visible;
            detailsButton.Text = detailsTextBox.Visible ? "<< Скрыть" : "Подробнее >>";
            // Showing the details adds 200 pixels of height and hiding them takes the same 200
            // away.
            Height += detailsTextBox.Visible ? 200 : -200;
        }
    }
}

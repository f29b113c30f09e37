// TelnoVik.LIT.KELite.Core.Service: the window that tells the user about something new once: a caption, a text with links,
// details, an action button and a box not to be told again.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelnoVik.LIT.KELite.Core.Service
{
    public abstract class NotificationFormBase : Form
    {
        protected NotificationFormBase()
        {
            CaptionLabel = new Label {AutoSize = true, Font = new Font(Font.FontFamily, 12f, FontStyle.Bold), Margin = new Padding(0, 0, 0, 8)};
            SubCaptionLabel = new Label {AutoSize = true, Margin = new Padding(0, 0, 0, 8)};
            DescriptionLinkLabel = new LinkLabel {AutoSize = true, Margin = new Padding(0, 0, 0, 8)};
            DetailedDescriptionLabel = new Label {AutoSize = true};
            hideNotificationCheckBox = new CheckBox {AutoSize = true, Text = "Больше не показывать"};
            CloseButton = new Button {AutoSize = true, Text = "Закрыть", Anchor = AnchorStyles.Right};
            var layout = new TableLayoutPanel {Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 5, Padding = new Padding(12)};
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.Controls.Add(CaptionLabel, 0, 0);
            layout.Controls.Add(SubCaptionLabel, 0, 1);
            layout.Controls.Add(DescriptionLinkLabel, 0, 2);
            layout.Controls.Add(DetailedDescriptionLabel, 0, 3);
            layout.Controls.Add(hideNotificationCheckBox, 0, 4);
            layout.Controls.Add(CloseButton, 1, 4);
            foreach (Control control in new Control[] {CaptionLabel, SubCaptionLabel, DescriptionLinkLabel, DetailedDescriptionLabel})
            {
                layout.SetColumnSpan(control, 2);
                control.MaximumSize = new Size(560, 0);
            }
            Controls.Add(layout);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            AcceptButton = CloseButton;
            DescriptionLinkLabel.LinkClicked += (sender, args) => descriptionLinkLabel_LinkClicked(sender, args);
            CloseButton.Click += (sender, args) =>
                {
                    OnCloseButtonAction();
                    DialogResult = DialogResult.OK;
                    Close();
                };
        }

        protected Label CaptionLabel { get; }
        protected Label SubCaptionLabel { get; }
        protected LinkLabel DescriptionLinkLabel { get; }
        protected Label DetailedDescriptionLabel { get; }
        protected Button CloseButton { get; }

        /// <summary>Whether the box "not to be told again" is offered.</summary>
        protected bool ShowHideNotificationCheckBox
        {
            get => hideNotificationCheckBox.Visible;
            set => hideNotificationCheckBox.Visible = value;
        }

        /// <summary>The user ticked the box not to be told again.</summary>
        public bool HideNotificationForm => hideNotificationCheckBox.Visible && hideNotificationCheckBox.Checked;

        /// <summary>A link of the description was clicked; its data is what AddLink gave it.</summary>
        protected abstract void descriptionLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs eventArgs);

        /// <summary>What the action button does before the window closes.</summary>
        protected abstract void OnCloseButtonAction();

        private readonly CheckBox hideNotificationCheckBox;
    }

    public static class LinkLabelExtensions
    {
        /// <summary>Makes the first place where the phrase stands in the label's text a link carrying the data.</summary>
        public static void AddLink(this LinkLabel linkLabel, string phrase, object linkData)
        {
            if (linkLabel == null) throw new ArgumentNullException(nameof(linkLabel));
            var start = linkLabel.Text.IndexOf(phrase ?? throw new ArgumentNullException(nameof(phrase)), StringComparison.Ordinal);
            if (start < 0) throw new ArgumentException($"'{phrase}' is not in the text of the label", nameof(phrase));
            // A label starts with one link over the whole text; the links of phrases replace it.
            if (linkLabel.Links.Count == 1 && linkLabel.Links[0].LinkData == null && linkLabel.Links[0].Start == 0)
                linkLabel.Links.Clear();
            linkLabel.Links.Add(start, phrase.Length, linkData);
        }
    }
}

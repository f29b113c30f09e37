using System;
using System.Drawing;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls;

namespace TelnoVik.LIT.ReportsSender.Views
{
    /// <summary>
    /// The strip over the document list that tells what the selected docflow's status means and what to do next, in
    /// the colours of its style, with a link to the help page when there is one.
    /// </summary>
    public class BannerView : UserControl
    {
        /// <summary>How a banner looks: neutral, all right, a warning or an error.</summary>
        public sealed class Style
        {
            public static readonly Style NeutralStyle = new Style(SystemColors.Info, SystemColors.InfoText);
            public static readonly Style OKStyle = new Style(Color.FromArgb(226, 244, 221), Color.FromArgb(26, 94, 32));
            public static readonly Style WarningStyle = new Style(Color.FromArgb(255, 243, 205), Color.FromArgb(133, 100, 4));
            public static readonly Style ErrorStyle = new Style(Color.FromArgb(248, 215, 218), Color.FromArgb(132, 32, 41));

            private Style(Color backColor, Color foreColor)
            {
                BackColor = backColor;
                ForeColor = foreColor;
            }

            public Color BackColor { get; }
            public Color ForeColor { get; }
        }

        public BannerView()
        {
            textLabel = new Label {Dock = DockStyle.Fill, AutoEllipsis = true, Padding = new Padding(6, 4, 6, 4)};
            helpLinkLabel = new LinkLabel {Dock = DockStyle.Right, AutoSize = true, Text = "Подробнее", Padding = new Padding(6, 4, 6, 4), Visible = false};
            helpLinkLabel.LinkClicked += (sender, args) => OpenHelp();
            Controls.Add(textLabel);
            Controls.Add(helpLinkLabel);
            Height = 48;
            ShowBanner(Style.NeutralStyle, string.Empty, null);
        }

        /// <summary>The browser the help pages open in; without one no help link is offered.</summary>
        public IBrowser Browser { get; set; }

        public string BannerText => textLabel.Text;

        public Style BannerStyle { get; private set; }

        public void ShowBanner([NotNull] Style style, [CanBeNull] string text, [CanBeNull] string helpLink)
        {
            BannerStyle = style ?? throw new ArgumentNullException(nameof(style));
            BackColor = style.BackColor;
            textLabel.ForeColor = style.ForeColor;
            textLabel.Text = text ?? string.Empty;
            this.helpLink = helpLink;
            helpLinkLabel.Visible = !string.IsNullOrEmpty(helpLink) && Browser != null;
        }

        private void OpenHelp()
        {
            if (!string.IsNullOrEmpty(helpLink) && Browser != null)
                this.ShowHelpTopic(helpLink, Browser);
        }

        private readonly Label textLabel;
        private readonly LinkLabel helpLinkLabel;
        private string helpLink;
    }
}

/*
 * A WinForms user control that shows a title, a text with clickable links, a row of action buttons
 * and a signatures view, stacked in a table layout. SetViewInfo splits an IAlternativeViewInfo
 * into title, text, links and buttons, pushes each into its child control, then resizes the
 * signature panel to fit its content. Links are written into the text wrapped in {{ and }};
 * SetLink strips those markers and registers the remaining range with the link's tag. Clicks on
 * links and buttons are passed on as the LinkClicked and ButtonClicked events, and SetEmpty clears
 * the content and hides the toolstrip.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using JetBrains.Annotations;

using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Gui.ToolStrips;

namespace TelnoVik.LIT.ReportsSender.Views.AlternativeViewInfo
{
    public class AlternativeViewControl : UserControl
    {
        public AlternativeViewControl()
        {
            InitializeComponent();
            // The renderer is assigned after InitializeComponent, because the toolstrip only
            // exists once that call has run.
            var toolstripRenderer = new DocumentViewStripRenderer();
            buttonsToolstrip.RenderMode = ToolStripRenderMode.ManagerRenderMode;
            buttonsToolstrip.Renderer = toolstripRenderer;
        }

        /// <summary>
        /// Each event starts with an empty handler, so the control can raise it without checking
        /// for subscribers.
        /// </summary>
        public event AlternativeViewLinkClickedEventHandler LinkClicked = (sender, args) => { };

        public event AlternativeViewButtonClickedEventHandler ButtonClicked = (sender, args) => { };

        public void SetEmpty()
        {
            SetViewInfo(null);
            buttonsToolstrip.Items.Clear();
            buttonsToolstrip.Visible = false;
        }

        public void SetViewInfo([CanBeNull] IAlternativeViewInfo viewInfo)
        {
            var title = viewInfo == null ? null : viewInfo.Title;
            var text = viewInfo == null ? null : viewInfo.Text;
            // An array is reused as it is; any other sequence is copied with ToArray.
            var links = viewInfo == null ? null : (viewInfo.Links as ViewLinkData[] ?? viewInfo.Links.ToArray());
            var buttons = viewInfo == null ? null : viewInfo.Buttons as ViewButtonData[] ?? viewInfo.Buttons.ToArray();

            // SetText must run before the text is read for links, and AdjustSignaturesSize runs
            // last to resize the signature panel after the other rows are set.
            SetTitle(title);
            SetText(text, links);
            SetButtons(buttons);
            AdjustSignaturesSize();
        }

        public DocumentSignaturesView SignaturesView
        {
            get { return signaturesView; }
        }

        private void SetTitle([CanBeNull] string title)
        {
            if(string.IsNullOrEmpty(title))
            {
                titleLabel.Text = "";
                titleLabel.Visible = false;
                return;
            }

            titleLabel.Text = title;
            titleLabel.Visible = true;
            // With unlimited width the preferred size is the single-line size, so the label keeps
            // at least its one-line width.
            titleLabel.MinimumSize = titleLabel.GetPreferredSize(new Size(int.MaxValue, titleLabel.Height));
        }

        private void SetText(string text, ViewLinkData[] links)
        {
            // Old links are dropped first, so none survive even when the new text is empty.
            textLabel.Links.Clear();
            if(string.IsNullOrEmpty(text))
            {
                textLabel.Text = "";
                textLabel.Visible = false;
                return;
            }

            textLabel.Text = text;

            // Each SetLink rewrites textLabel.Text, so a later link is searched for in text whose
            // earlier markers are already removed.
            if(links != null && links.Length > 0)
                foreach(var link in links)
                    SetLink(textLabel, link);

            textLabel.Visible = true;
        }

        private void SetButtons([CanBeNull] ViewButtonData[] buttons)
        {
            buttonsToolstrip.Items.Clear();
            var hasButtons = buttons != null && buttons.Length > 0;

            // The hasButtons test in the loop condition means a null array is never indexed.
            for(int i = 0; hasButtons && i < buttons.Length; i++)
            {
                var currentButtonData = buttons[i];
                var toolstripItem = IsSeparator(currentButtonData)
                                        ? CreateSeparator(i)
                                        : CreateButton(currentButtonData);
                buttonsToolstrip.Items.Add(toolstripItem);
            }

            buttonsToolstrip.Visible = hasButtons;
            // The minimum size is the toolstrip's preferred single-row size, in the same way as
            // for the title.
            buttonsToolstrip.MinimumSize = buttonsToolstrip.GetPreferredSize(new Size(int.MaxValue, buttonsToolstrip.Height));
        }

        private static bool IsSeparator(ViewButtonData buttonData)
        {
            // Since && binds tighter than ||, an item is a separator when it is null or has
            // neither text nor image.
            return buttonData == null || buttonData.Text == null && buttonData.Image == null;
        }

        private static ToolStripItem CreateSeparator(int index)
        {
            // A label holding a single space gives a gap; the index keeps each separator's name
            // distinct.
            return new ToolStripLabel
                {
                        Text = " ",
                        Name = "label_" + index
                };
        }

        private ToolStripItem CreateButton(ViewButtonData buttonData)
        {
            // When the text is hidden, it is shown as the tooltip instead, and AutoToolTip is off
            // so only that tooltip appears.
            var text = buttonData.TextIsVisible ? buttonData.Text : string.Empty;
            var toolTipText = buttonData.TextIsVisible ? null : buttonData.Text;
            var buttonName = "button_" + buttonData.Action;
            // The lambda captures buttonData, so each click reports that button's own Action.
            return new ToolStripButton(text, buttonData.Image, (sender, args) => ToolStrip_ButtonClicked(sender, buttonData.Action))
                {
                        AutoToolTip = false,
                        ToolTipText = toolTipText,
                        AccessibleDescription = buttonName,
                        Name = buttonName,
                        Margin = new Padding(0),
                        Padding = new Padding(4)
                };
        }

        private void AdjustSignaturesSize()
        {
            // The panel width is the widest signature link's preferred width and its height is the
            // view's preferred height; with no links the panel collapses to 0x0.
            var signatureLinks = SignaturesView.GetSignatureLinks();
            var signaturesViewSize = SignaturesView.GetPreferredSize(new Size(int.MaxValue, int.MaxValue));
            if(signatureLinks.Length > 0)
            {
                var maxWidth = signatureLinks.Select(link => link.GetPreferredSize(new Size(int.MaxValue, int.MaxValue)))
                                             .Max(size => size.Width);
                signaturePanel.Size = new Size(maxWidth, signaturesViewSize.Height);
            }
            else
            {
                signaturePanel.Size = new Size(0, 0);
            }
        }

        private void SetLink([NotNull] LinkLabel linkLabel, [CanBeNull] ViewLinkData link)
        {
            // Only texts wrapped in both markers are used, and the first ordinal match in the
            // label text is taken.
            if(link == null || string.IsNullOrEmpty(link.Text) || !link.Text.StartsWith(linkStartMarker) || !link.Text.EndsWith(linkEndMarker))
                return;

            var linkStartIndex = linkLabel.Text.IndexOf(link.Text, StringComparison.Ordinal);
            if(linkStartIndex < 0)
                return;

            // Example: label "See {{here}} now" with link "{{here}}": index 4, length 8-4=4,
            // giving the text "See here now" and a link at (4,4) with Tag as its data.
            var length = link.Text.Length - (linkStartMarker + linkEndMarker).Length;

            //remove markers from the link
            linkLabel.Text = linkLabel.Text.Substring(0, linkStartIndex) + link.Text.Substring(linkStartMarker.Length, length) + linkLabel.Text.Substring(linkStartIndex + link.Text.Length);
            linkLabel.Links.Add(linkStartIndex, length, link.Tag);
        }

        private void TextLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string linkText = null;
            string linkData = null;
            if(e != null)
            {
                // The text is cut out only when the link range fits the label text; the data is
                // null unless LinkData is a string, and the event is still raised.
                if(e.Link?.LinkData != null && sender is LinkLabel senderLabel)
                {
                    var labelText = senderLabel.Text;
                    if(!string.IsNullOrEmpty(labelText) && e.Link.Start >= 0 && e.Link.Length > 0 && (e.Link.Start + e.Link.Length) <= labelText.Length)
                        linkText = labelText.Substring(e.Link.Start, e.Link.Length);
                    linkData = e.Link.LinkData as string;
                }
            }

            LinkClicked(sender, new AlternativeViewLinkClickedEventArgs(new ViewLinkData(linkText, linkData)));
        }

        private void ToolStrip_ButtonClicked(object sender, AlternativeViewActions alternativeViewAction)
        {
            ButtonClicked(sender, new AlternativeViewButtonClickedEventArgs(alternativeViewAction));
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Rows 0 to 3 hold the title, text, buttons and signature panel, and row 4 is a fixed
        /// 10-pixel gap; column 1 takes the remaining width.
        /// </summary>
        private void InitializeComponent()
        {
            this.layoutPanel = new TableLayoutPanel();
            this.titleLabel = new ClearTypeLabel();
            this.textLabel = new ClearTypeLinkLabel();
            this.buttonsToolstrip = new ToolStrip();
            this.signaturePanel = new Panel();
            this.signaturesView = new DocumentSignaturesView();
            this.layoutPanel.SuspendLayout();
            this.signaturePanel.SuspendLayout();
            this.SuspendLayout();
            
            //
            // layoutPanel
            // 
            this.layoutPanel.AutoSize = true;
            this.layoutPanel.ColumnCount = 2;
            this.layoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.layoutPanel.Controls.Add(this.titleLabel, 0, 0);
            this.layoutPanel.Controls.Add(this.textLabel, 0, 1);
            this.layoutPanel.Controls.Add(this.buttonsToolstrip, 0, 2);
            this.layoutPanel.Controls.Add(this.signaturePanel, 0, 3);
            this.layoutPanel.Location = new System.Drawing.Point(30, 20);
            this.layoutPanel.Margin = new System.Windows.Forms.Padding(3);
            this.layoutPanel.Name = "layoutPanel";
            this.layoutPanel.RowCount = 5;
            this.layoutPanel.RowStyles.Add(new RowStyle());
            this.layoutPanel.RowStyles.Add(new RowStyle());
            this.layoutPanel.RowStyles.Add(new RowStyle());
            this.layoutPanel.RowStyles.Add(new RowStyle());
            this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
            this.layoutPanel.Size = new System.Drawing.Size(362, 150);
            this.layoutPanel.TabIndex = 0;
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Font = new System.Drawing.Font("Tahoma", 12.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.titleLabel.Location = new System.Drawing.Point(3, 0);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
            this.titleLabel.Size = new System.Drawing.Size(88, 31);
            this.titleLabel.TabIndex = 0;
            this.titleLabel.Text = "Заголовок";
            // 
            // textLabel
            // 
            this.textLabel.AutoSize = true;
            this.textLabel.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.textLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.textLabel.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(118)))), ((int)(((byte)(255)))));
            this.textLabel.Location = new System.Drawing.Point(3, 31);
            this.textLabel.Name = "textLabel";
            this.textLabel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
            this.textLabel.Size = new System.Drawing.Size(193, 26);
            this.textLabel.TabIndex = 1;
            this.textLabel.TabStop = true;
            this.textLabel.Text = "Текст с описанием и ссылками.";
            this.textLabel.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(118)))), ((int)(((byte)(255)))));
            this.textLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.TextLabel_LinkClicked);
            // 
            // buttonsToolstrip
            // 
            this.buttonsToolstrip.Dock = System.Windows.Forms.DockStyle.None;
            this.buttonsToolstrip.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.buttonsToolstrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.buttonsToolstrip.Location = new System.Drawing.Point(6, 57);
            this.buttonsToolstrip.Margin = new System.Windows.Forms.Padding(6, 0, 0, 20);
            this.buttonsToolstrip.Name = "buttonsToolstrip";
            this.buttonsToolstrip.Size = new System.Drawing.Size(102, 25);
            this.buttonsToolstrip.TabStop = true;
            this.buttonsToolstrip.TabIndex = 2;
            this.buttonsToolstrip.Text = "buttonsToolstrip";
            //
            // signaturePanel
            //
            this.signaturePanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.layoutPanel.SetColumnSpan(this.signaturePanel, 2);
            this.signaturePanel.Controls.Add(this.signaturesView);
            this.signaturePanel.Location = new System.Drawing.Point(0, 102);
            this.signaturePanel.Margin = new System.Windows.Forms.Padding(5);
            this.signaturePanel.Name = "signaturePanel";
            this.signaturePanel.Size = new System.Drawing.Size(362, 38);
            this.signaturePanel.TabIndex = 3;
            //
            // signaturesView
            //
            this.signaturesView.AutoSize = true;
            this.signaturesView.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.signaturesView.Dock = DockStyle.Fill;
            this.signaturesView.Expandable = false;
            this.signaturesView.Font = new System.Drawing.Font("Tahoma", 9.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.signaturesView.GuiRepresentationProvider = null;
            this.signaturesView.Location = new System.Drawing.Point(0, 0);
            this.signaturesView.Margin = new System.Windows.Forms.Padding(0);
            this.signaturesView.Name = "signaturesView";
            this.signaturesView.Size = new System.Drawing.Size(362, 38);
            this.signaturesView.TabIndex = 3;
            // 
            // AlternativeViewControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.layoutPanel);
            this.Name = "AlternativeViewControl";
            this.Size = new System.Drawing.Size(400, 171);
            this.layoutPanel.ResumeLayout(false);
            this.layoutPanel.PerformLayout();
            this.signaturePanel.ResumeLayout(false);
            this.signaturePanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region Fields

        /// <summary>
        /// These markers delimit links inside the view text and are removed when displayed.
        /// </summary>
        private const string linkStartMarker = "{{";
        private const string linkEndMarker = "}}";

        private IContainer components;
        private TableLayoutPanel layoutPanel;
        private ClearTypeLabel titleLabel;
        private ClearTypeLinkLabel textLabel;
        private ToolStrip buttonsToolstrip;
        private DocumentSignaturesView signaturesView;
        private Panel signaturePanel;
        #endregion
    }
}

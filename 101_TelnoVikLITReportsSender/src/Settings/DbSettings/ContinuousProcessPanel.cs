/*
 * Shows the progress of one long-running command in a single row. Each public setter wraps its
 * change in RunInOwnThread, and the state setters all end in SetState, which sets the picture, the
 * text and the action the link runs when clicked. linkAction holds that action for
 * linkLabel_LinkClicked. isCancelLink records whether the link currently cancels a command, so
 * that SetCancelLinkText can rename it while it is on screen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Images.animated;

namespace TelnoVik.LIT.ReportsSender.Settings.DbSettings
{
    /// <summary>
    /// One line showing how a long command goes: a state picture, the text, and a link that cancels
    /// the running command or, after an error, shows the error's details. Calls from a worker thread
    /// are passed to the control's own thread.
    /// </summary>
    public class ContinuousProcessPanel : UserControl, IContinuousProcessControl
    {
        public ContinuousProcessPanel()
        {
            InitializeComponent();
        }

        public Image Image
        {
            get { return pictureBox.Image; }
            // A null image hides the picture box; any other image shows it.
            set
            {
                pictureBox.Image = value;
                pictureBox.Visible = value != null;
            }
        }

        public string LinkText
        {
            get { return linkLabel.Text; }
            // Null becomes an empty string, so the label never holds null.
            set { linkLabel.Text = value ?? string.Empty; }
        }

        public void SetRunningState(string text, Action onCancelAction)
        {
            // The running state uses the animated picture and whatever cancelLinkText currently
            // holds. It passes true for cancelLink, so a later SetCancelLinkText renames the
            // visible link. With a null onCancelAction no link is shown at all.
            RunInOwnThread(() => SetState(AnimatedImagesAccessor.GreenLoading, text, onCancelAction, cancelLinkText, true));
        }

        public void SetCompletedState(string text)
        {
            // Passing no action hides the link.
            RunInOwnThread(() => SetState(SystemIcons.Information.ToBitmap(), text, null, null, false));
        }

        public void SetErrorState(string text, Exception exception)
        {
            // The details link appears only when there is an exception. The lambda captures both
            // the exception and text, so a click shows the exception's message with the state text
            // as the box's caption.
            RunInOwnThread(() => SetState(SystemIcons.Error.ToBitmap(), text,
                                          exception == null ? (Action)null : () => MessageBox.Show(this, exception.Message, text, MessageBoxButtons.OK, MessageBoxIcon.Error),
                                          "Подробнее", false));
        }

        public void SetCanceledState()
        {
            // The canceled state has fixed text and no link.
            RunInOwnThread(() => SetState(SystemIcons.Warning.ToBitmap(), "Отменено", null, null, false));
        }

        public void SetText(string text)
        {
            RunInOwnThread(() => textLabel.Text = text ?? string.Empty);
        }

        /// <summary>
        /// Kept for the next running state too, so a command may rename its cancel link before it
        /// is shown.
        /// </summary>
        public void SetCancelLinkText(string text)
        {
            RunInOwnThread(() =>
            {
                cancelLinkText = text ?? string.Empty;
                // Only a link that currently cancels is renamed; an error's details link keeps its
                // own text.
                if (isCancelLink)
                    LinkText = cancelLinkText;
            });
        }

        private void SetState(Image image, string text, Action action, string linkText, bool cancelLink)
        {
            Image = image;
            textLabel.Text = text ?? string.Empty;
            linkAction = action;
            // isCancelLink is false whenever there is no action, even if cancelLink was passed as
            // true.
            isCancelLink = action != null && cancelLink;
            LinkText = action == null ? string.Empty : linkText;
            // The link is hidden when there is no action, so an empty link is never clickable.
            linkLabel.Visible = action != null;
        }

        private void RunInOwnThread(Action action)
        {
            // Before the handle exists, BeginInvoke cannot be used, so the action runs directly.
            // From a worker thread the action is queued and the caller returns before the row
            // changes. Calls queued this way run in the order they were posted.
            if (IsHandleCreated && InvokeRequired)
                BeginInvoke(action);
            else
                action();
        }

        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // With no action set, a click does nothing.
            linkAction?.Invoke();
        }

        /// <summary>
        /// Builds a one-row, three-column table: an auto-sized 16×16 picture, a text column that
        /// takes all the spare width and cuts long text with an ellipsis, and an auto-sized link on
        /// the right.
        /// </summary>
        private void InitializeComponent()
        {
            pictureBox = new PictureBox();
            textLabel = new Label();
            linkLabel = new LinkLabel();
            layoutPanel = new TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)pictureBox).BeginInit();
            layoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // layoutPanel
            // 
            layoutPanel.ColumnCount = 3;
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layoutPanel.RowCount = 1;
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            layoutPanel.Controls.Add(pictureBox, 0, 0);
            layoutPanel.Controls.Add(textLabel, 1, 0);
            layoutPanel.Controls.Add(linkLabel, 2, 0);
            layoutPanel.Dock = DockStyle.Fill;
            layoutPanel.Margin = new Padding(0);
            layoutPanel.Name = "layoutPanel";
            // 
            // pictureBox
            // 
            pictureBox.Anchor = AnchorStyles.Left;
            pictureBox.Name = "pictureBox";
            pictureBox.Size = new Size(16, 16);
            pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox.Visible = false;
            // 
            // textLabel
            // 
            textLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            textLabel.AutoEllipsis = true;
            textLabel.Name = "textLabel";
            // 
            // linkLabel
            // 
            linkLabel.Anchor = AnchorStyles.Right;
            linkLabel.AutoSize = true;
            linkLabel.Name = "linkLabel";
            linkLabel.Visible = false;
            linkLabel.LinkClicked += linkLabel_LinkClicked;
            // 
            // ContinuousProcessPanel
            // 
            Controls.Add(layoutPanel);
            Name = "ContinuousProcessPanel";
            Size = new Size(322, 29);
            ((System.ComponentModel.ISupportInitialize)pictureBox).EndInit();
            layoutPanel.ResumeLayout(false);
            layoutPanel.PerformLayout();
            ResumeLayout(false);
        }

        private PictureBox pictureBox;
        private Label textLabel;
        private LinkLabel linkLabel;
        private TableLayoutPanel layoutPanel;
        private Action linkAction;
        private bool isCancelLink;
        /// <summary>
        /// This default is used by every running state until SetCancelLinkText replaces it.
        /// </summary>
        private string cancelLinkText = "Отменить";
    }
}

/*
 * Shows a dismissible blue banner advertising an archive web service, with a picture, text, a
 * button that opens a fixed address, and a close icon. Services come from KEContainer, and
 * Configure then sets fonts and images on the controls InitializeComponent builds. Every show,
 * link click and hide is reported under one event label, and closing the banner also saves
 * ShowArchiveAd = false to the settings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RoboCore.V2.ObjectFactory;
using TelnoVik.LIT.KELite.Core;
using static TelnoVik.LIT.KELite.Core.Service.Metrics.MetricsConstant;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.ReportsSender.Fonts;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Images.Accessors;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;
using TelnoVik.LIT.ReportsSender.Views.DCList.Notifications.Images;
using TelnoVik.LIT.ReportsSender.Views.DCList.Notifications.Metrics;

namespace TelnoVik.LIT.ReportsSender.Views.DCList.Notifications
{
    public class ArchiveAdNotificationUserControl : UserControl
    {
        /// <summary>
        /// Configure must run after InitializeComponent because it sets images and fonts on
        /// controls that exist only once that method has run.
        /// </summary>
        public ArchiveAdNotificationUserControl()
        {
            notificationNameLabel = Event.Label.OldArchiveAdNotification;
            metricsSender = KEContainer.Instance.Get<INotificationUserControlMetricsSender>();
            browser = KEContainer.Instance.Get<IBrowser>();
            settingsProvider = KEContainer.Instance.Get<IReportsSenderSettingsProvider>();
            InitializeComponent();
            Configure();
        }

        /// <summary>
        /// Reports a show event only while the control is visible, so callers need not check
        /// visibility first.
        /// </summary>
        public void SubmitMetricsIfNeeded()
        {
            if(Visible)
                metricsSender.SubmitShowEvent(notificationNameLabel);
        }

        public void HideNotification()
        {
            Hide();
            // The flag is written and saved before the hide event is sent, so it is persisted even
            // if metrics submission throws.
            settingsProvider.Settings.ShowArchiveAd = false;
            settingsProvider.Save();
            metricsSender.SubmitHideEvent(notificationNameLabel);
        }

        /// <summary>
        /// Corner radius for the two end cells; as an int it starts at 0, so corners are square
        /// until a caller sets it.
        /// </summary>
        public int BorderRadius { get; set; }

        private void Configure()
        {
            KEContainer.Instance.Get<IModernFontApplier>()
                       .ApplyRegularTo(textTableLayoutPanel, 1.12f);

            mainImageUserControl.Image = NotificationImageAccessor.ArchiveAdMainImage;
            goToWebButton.Image = NotificationImageAccessor.ArchiveAdMainButton;

            var closeButtonImages = KonturIconicImageAccessorCreator.Create("", Color.FromArgb(214, 214, 214));
            closeButtonPictureBox.Image = closeButtonImages.Small;
        }

        private void closeButtonPictureBox_Click(object sender, EventArgs e)
        {
            HideNotification();
        }

        private void ArchiveAdNotificationUserControl_Resize(object sender, EventArgs e)
        {
            // Forces a repaint so CellPaint redraws the rounded background at the new cell bounds.
            Invalidate();
        }

        private void goToWebButton_MouseEnter(object sender, EventArgs e)
        {
            goToWebButton.Image = NotificationImageAccessor.ArchiveAdMainButtonGrayed;
        }

        private void goToWebButton_MouseLeave(object sender, EventArgs e)
        {
            goToWebButton.Image = NotificationImageAccessor.ArchiveAdMainButton;
        }

        private void goToWebButton_Click(object sender, EventArgs e)
        {
            metricsSender.SubmitClickOnTheLinkEvent(notificationNameLabel);
            // The click is recorded before the browser call, and the TryOpen result is not
            // checked.
            browser.TryOpen(adUrl);
        }

        /// <summary>
        /// Column 0 gets rounded left corners, the last column (index 3, since ColumnCount is 4)
        /// gets rounded right corners, and columns 1 and 2 are plain rectangles, so together they
        /// form one bar with rounded ends.
        /// </summary>
        private void mainTableLayoutPanel_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
        {
            var r = e.CellBounds;
            var g = e.Graphics;

            if(e.Column == 0)
                ControlBackgroundPainter.DrawCellBackgroundLeftRounded(r, BorderRadius, g, blueBackColor);
            else if(e.Column == mainTableLayoutPanel.ColumnCount - 1)
                ControlBackgroundPainter.DrawCellBackgroundRightRounded(r, BorderRadius, g, blueBackColor);
            else
                ControlBackgroundPainter.DrawCellBackgroundRectangle(r, g, blueBackColor);
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds one row of four columns: an auto-sized picture column, a text column taking the
        /// remaining width, a fixed 89 px button column and a fixed 24 px close column. CellPaint
        /// relies on these column indices.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ArchiveAdNotificationUserControl));
            mainTableLayoutPanel = new TableLayoutPanel();
            closeButtonPictureBox = new PictureBox();
            textTableLayoutPanel = new TableLayoutPanel();
            mainTextLabel = new Label();
            mainImageUserControl = new CenterImageUserControl();
            goToWebButton = new PictureBox();
            mainTableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)closeButtonPictureBox).BeginInit();
            textTableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)goToWebButton).BeginInit();
            SuspendLayout();
            // 
            // mainTableLayoutPanel
            // 
            mainTableLayoutPanel.BackColor = SystemColors.Control;
            mainTableLayoutPanel.ColumnCount = 4;
            mainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            mainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            mainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 89F));
            mainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 24F));
            mainTableLayoutPanel.Controls.Add(closeButtonPictureBox, 3, 0);
            mainTableLayoutPanel.Controls.Add(textTableLayoutPanel, 1, 0);
            mainTableLayoutPanel.Controls.Add(mainImageUserControl, 0, 0);
            mainTableLayoutPanel.Controls.Add(goToWebButton, 2, 0);
            mainTableLayoutPanel.Dock = DockStyle.Fill;
            mainTableLayoutPanel.Location = new Point(1, 1);
            mainTableLayoutPanel.Margin = new Padding(0);
            mainTableLayoutPanel.Name = "mainTableLayoutPanel";
            mainTableLayoutPanel.Padding = new Padding(0, 0, 5, 0);
            mainTableLayoutPanel.RowCount = 1;
            mainTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            mainTableLayoutPanel.Size = new Size(598, 78);
            mainTableLayoutPanel.TabIndex = 0;
            mainTableLayoutPanel.CellPaint += mainTableLayoutPanel_CellPaint;
            // 
            // closeButtonPictureBox
            // 
            closeButtonPictureBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            closeButtonPictureBox.BackColor = Color.Transparent;
            closeButtonPictureBox.Cursor = Cursors.Hand;
            closeButtonPictureBox.Location = new Point(572, 8);
            closeButtonPictureBox.Margin = new Padding(3, 8, 5, 8);
            closeButtonPictureBox.Name = "closeButtonPictureBox";
            closeButtonPictureBox.Size = new Size(16, 16);
            closeButtonPictureBox.TabIndex = 0;
            closeButtonPictureBox.TabStop = false;
            closeButtonPictureBox.Click += closeButtonPictureBox_Click;
            // 
            // textTableLayoutPanel
            // 
            textTableLayoutPanel.BackColor = Color.Transparent;
            textTableLayoutPanel.ColumnCount = 1;
            textTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            textTableLayoutPanel.Controls.Add(mainTextLabel, 0, 0);
            textTableLayoutPanel.Dock = DockStyle.Fill;
            textTableLayoutPanel.Location = new Point(73, 0);
            textTableLayoutPanel.Margin = new Padding(0);
            textTableLayoutPanel.Name = "textTableLayoutPanel";
            textTableLayoutPanel.RowCount = 1;
            textTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            textTableLayoutPanel.Size = new Size(407, 78);
            textTableLayoutPanel.TabIndex = 1;
            // 
            // mainTextLabel
            // 
            mainTextLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            mainTextLabel.AutoSize = true;
            mainTextLabel.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 204);
            mainTextLabel.ForeColor = Color.White;
            mainTextLabel.Location = new Point(0, 21);
            mainTextLabel.Margin = new Padding(0);
            mainTextLabel.Name = "mainTextLabel";
            mainTextLabel.Padding = new Padding(5, 6, 0, 0);
            mainTextLabel.Size = new Size(407, 36);
            mainTextLabel.TabIndex = 1;
            mainTextLabel.Text = "Контур.Архив поддерживает больше документов, автоматически скачивает их и постоянно улучшается\r\n";
            // 
            // mainImageUserControl
            // 
            mainImageUserControl.BackColor = Color.Transparent;
            mainImageUserControl.Dock = DockStyle.Fill;
            mainImageUserControl.Image = null;
            mainImageUserControl.Location = new Point(4, 0);
            mainImageUserControl.Margin = new Padding(4, 0, 0, 0);
            mainImageUserControl.Name = "mainImageUserControl";
            mainImageUserControl.Size = new Size(69, 78);
            mainImageUserControl.TabIndex = 2;
            mainImageUserControl.TabStop = false;
            // 
            // goToWebButton
            // 
            goToWebButton.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            goToWebButton.BackColor = Color.Transparent;
            goToWebButton.InitialImage = (Image) resources.GetObject("goToWebButton.InitialImage");
            goToWebButton.Location = new Point(480, 22);
            goToWebButton.Margin = new Padding(0);
            goToWebButton.Name = "goToWebButton";
            goToWebButton.Size = new Size(89, 33);
            goToWebButton.TabIndex = 3;
            goToWebButton.TabStop = false;
            goToWebButton.Click += goToWebButton_Click;
            goToWebButton.MouseEnter += goToWebButton_MouseEnter;
            goToWebButton.MouseLeave += goToWebButton_MouseLeave;
            // 
            // ArchiveAdNotificationUserControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(mainTableLayoutPanel);
            Margin = new Padding(0);
            Name = "ArchiveAdNotificationUserControl";
            Padding = new Padding(1);
            Size = new Size(600, 80);
            Resize += ArchiveAdNotificationUserControl_Resize;
            mainTableLayoutPanel.ResumeLayout(false);
            ((ISupportInitialize)closeButtonPictureBox).EndInit();
            textTableLayoutPanel.ResumeLayout(false);
            textTableLayoutPanel.PerformLayout();
            ((ISupportInitialize)goToWebButton).EndInit();
            ResumeLayout(false);
        }

        private readonly IReportsSenderSettingsProvider settingsProvider;
        private readonly INotificationUserControlMetricsSender metricsSender;
        private readonly IBrowser browser;
        private readonly Color blueBackColor = Color.FromArgb(34, 145, 255);
        private readonly Event.Label notificationNameLabel;
        private const string adUrl = "https://archive.example/131";
        private IContainer components;
        private TableLayoutPanel mainTableLayoutPanel;
        private PictureBox closeButtonPictureBox;
        private TableLayoutPanel textTableLayoutPanel;
        private Label mainTextLabel;
        private CenterImageUserControl mainImageUserControl;
        private PictureBox goToWebButton;
    }
}

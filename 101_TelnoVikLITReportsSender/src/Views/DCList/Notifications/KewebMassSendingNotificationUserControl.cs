/*
 * Shows a dismissible blue banner announcing batch sending of reports in the web version, with a
 * button that opens an address built from the first active account's server name. The base class
 * receives the metrics sender and event label. Configure runs after InitializeComponent to set
 * fonts, images and the address. On every resize the label switches between a single-paragraph
 * text and a two-line text when its width crosses 450 px, and the background is repainted.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RoboCore.V2.ObjectFactory;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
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
    public class KewebMassSendingNotificationUserControl : NotificationUserControlBase
    {
        public KewebMassSendingNotificationUserControl([NotNull] INotificationUserControlMetricsSender metricsSender,
                                                       [NotNull] IModernFontApplier modernFontApplier,
                                                       [NotNull] IAccountCore accountCore,
                                                       [NotNull] IBrowser browser)
            : base(metricsSender, Event.Label.KewebMassOperationsNotification)
        {
            this.browser = browser;
            InitializeComponent();
            Configure(modernFontApplier, accountCore);
        }

        /// <summary>
        /// Lists three circulation types: Sent, Undelivered and Draft. A new array is built on each
        /// read.
        /// </summary>
        protected internal override DCType[] AllowedTabs =>
            new[]
            {
                DCType.Sent,
                DCType.Undelivered,
                DCType.Draft,
            };

        private void Configure([NotNull] IModernFontApplier modernFontApplier, [NotNull] IAccountCore accountCore)
        {
            modernFontApplier.ApplyRegularTo(textTableLayoutPanel, 1.12f);
            // Seeded after the font is applied, so the first resize compares against the label's
            // real width.
            lastTextWidth = mainTextLabel.Width;
            kewebUrl = "https://" + (((IServerAccount)accountCore.GetActiveAccounts()
                                                                  .FirstOrDefault())
                                                                 ?.ServerName ?? "server.example") + "/home/index#/fns/";
            mainImageUserControl.Image = NotificationImageAccessor.KEWebMassSendingImage;
            goToWebButton.Image = NotificationImageAccessor.KEWebMassSendingButton;

            var closeButtonImages = KonturIconicImageAccessorCreator.Create("", Color.FromArgb(214, 214, 214));
            closeButtonPictureBox.Image = closeButtonImages.Small;
        }

        /// <summary>
        /// Same column-based painting as the archive banner but with the constant 16 px radius:
        /// column 0 is rounded on the left, column 3 on the right, and the middle columns are
        /// rectangles.
        /// </summary>
        private void mainTableLayoutPanel_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
        {
            var r = e.CellBounds;
            var g = e.Graphics;

            if(e.Column == 0)
                ControlBackgroundPainter.DrawCellBackgroundLeftRounded(r, borderRadius, g, blueBackColor);
            else if(e.Column == mainTableLayoutPanel.ColumnCount - 1)
                ControlBackgroundPainter.DrawCellBackgroundRightRounded(r, borderRadius, g, blueBackColor);
            else
                ControlBackgroundPainter.DrawCellBackgroundRectangle(r, g, blueBackColor);
        }

        private void closeButtonPictureBox_Click(object sender, EventArgs e)
        {
            HideNotification();
        }

        private void KewebMassSendingNotificationUserControl_Resize(object sender, EventArgs e)
        {
            // The text is swapped before Invalidate so the repaint shows the new wording.
            ChangeLabelTextIfNeeded();
            Invalidate();
        }

        /// <summary>
        /// Text changes only when the width crosses the threshold between two resizes. From 500 to
        /// 420 px the first test holds and the single-paragraph text is set. From 400 to 460 px the
        /// second test holds and the two-line text is set. From 500 to 480 px neither holds and the
        /// text stays as it is.
        /// </summary>
        private void ChangeLabelTextIfNeeded()
        {
            if(lastTextWidth > minimumTwoLineWidth && mainTextLabel.Width <= minimumTwoLineWidth)
                mainTextLabel.Text = oneLineText;
            if(lastTextWidth < minimumTwoLineWidth && mainTextLabel.Width >= minimumTwoLineWidth)
                mainTextLabel.Text = twoLineText;
            lastTextWidth = mainTextLabel.Width;
        }

        private void goToWebButton_MouseEnter(object sender, EventArgs e)
        {
            goToWebButton.Image = NotificationImageAccessor.KEWebMassSendingButtonGrayed;
        }

        private void goToWebButton_MouseLeave(object sender, EventArgs e)
        {
            goToWebButton.Image = NotificationImageAccessor.KEWebMassSendingButton;
        }

        private void goToWebButton_Click(object sender, EventArgs e)
        {
            metricsSender.SubmitClickOnTheLinkEvent(notificationNameLabel);
            // The address is the one built in Configure, and the TryOpen result is not checked.
            browser.TryOpen(kewebUrl);
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Same four-column layout as the archive banner but with a 139 px button column and a 32
        /// px close column. The label starts with oneLineText.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(KewebMassSendingNotificationUserControl));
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
            mainTableLayoutPanel.ColumnCount = 4;
            mainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            mainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            mainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 139F));
            mainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 32F));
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
            mainTableLayoutPanel.BackColor = Color.Transparent;
            mainTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            mainTableLayoutPanel.Size = new Size(598, 98);
            mainTableLayoutPanel.TabIndex = 0;
            mainTableLayoutPanel.CellPaint += mainTableLayoutPanel_CellPaint;
            // 
            // closeButtonPictureBox
            // 
            closeButtonPictureBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            closeButtonPictureBox.Cursor = Cursors.Hand;
            closeButtonPictureBox.Location = new Point(572, 8);
            closeButtonPictureBox.Margin = new Padding(11, 8, 5, 8);
            closeButtonPictureBox.Name = "closeButtonPictureBox";
            closeButtonPictureBox.Size = new Size(16, 16);
            closeButtonPictureBox.TabIndex = 0;
            closeButtonPictureBox.TabStop = false;
            closeButtonPictureBox.BackColor = Color.Transparent;
            closeButtonPictureBox.Click += closeButtonPictureBox_Click;
            // 
            // textTableLayoutPanel
            // 
            textTableLayoutPanel.ColumnCount = 1;
            textTableLayoutPanel.BackColor = Color.Transparent;
            textTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            textTableLayoutPanel.Controls.Add(mainTextLabel, 0, 0);
            textTableLayoutPanel.Dock = DockStyle.Fill;
            textTableLayoutPanel.Location = new Point(73, 0);
            textTableLayoutPanel.Margin = new Padding(0);
            textTableLayoutPanel.Name = "textTableLayoutPanel";
            textTableLayoutPanel.RowCount = 1;
            textTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            textTableLayoutPanel.Size = new Size(349, 98);
            textTableLayoutPanel.TabIndex = 1;
            // 
            // mainTextLabel
            // 
            mainTextLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            mainTextLabel.AutoSize = true;
            mainTextLabel.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 204);
            mainTextLabel.BackColor = Color.Transparent;
            mainTextLabel.ForeColor = Color.White;
            mainTextLabel.Location = new Point(0, 16);
            mainTextLabel.Margin = new Padding(0);
            mainTextLabel.Name = "mainTextLabel";
            mainTextLabel.Padding = new Padding(5, 6, 0, 0);
            mainTextLabel.Size = new Size(349, 66);
            mainTextLabel.TabIndex = 1;
            mainTextLabel.Text = oneLineText;
            // 
            // mainImageUserControl
            // 
            mainImageUserControl.Dock = DockStyle.Fill;
            mainImageUserControl.Image = null;
            mainImageUserControl.BackColor = Color.Transparent;
            mainImageUserControl.Location = new Point(4, 0);
            mainImageUserControl.Margin = new Padding(4, 0, 0, 0);
            mainImageUserControl.Name = "mainImageUserControl";
            mainImageUserControl.Size = new Size(69, 98);
            mainImageUserControl.TabIndex = 2;
            mainImageUserControl.TabStop = false;
            // 
            // goToWebButton
            // 
            goToWebButton.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            goToWebButton.InitialImage = (Image) resources.GetObject("goToWebButton.InitialImage");
            goToWebButton.Location = new Point(422, 32);
            goToWebButton.Margin = new Padding(0);
            goToWebButton.Name = "goToWebButton";
            goToWebButton.BackColor = Color.Transparent;
            goToWebButton.Size = new Size(139, 33);
            goToWebButton.TabIndex = 3;
            goToWebButton.TabStop = false;
            goToWebButton.Click += goToWebButton_Click;
            goToWebButton.MouseEnter += goToWebButton_MouseEnter;
            goToWebButton.MouseLeave += goToWebButton_MouseLeave;
            // 
            // KewebMassSendingNotificationUserControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(mainTableLayoutPanel);
            Margin = new Padding(0);
            Name = "KewebMassSendingNotificationUserControl";
            Padding = new Padding(1);
            Size = new Size(600, 100);
            Resize += KewebMassSendingNotificationUserControl_Resize;
            mainTableLayoutPanel.ResumeLayout(false);
            ((ISupportInitialize)closeButtonPictureBox).EndInit();
            textTableLayoutPanel.ResumeLayout(false);
            textTableLayoutPanel.PerformLayout();
            ((ISupportInitialize)goToWebButton).EndInit();
            ResumeLayout(false);
        }

        private readonly IBrowser browser;
        private readonly Color blueBackColor = Color.FromArgb(34, 145, 255);
        private const int borderRadius = 16;
        /// <summary>
        /// Label width seen at the previous resize, which ChangeLabelTextIfNeeded compares with the
        /// current width.
        /// </summary>
        private int lastTextWidth;
        private string kewebUrl;
        private const string oneLineText = "В веб-версии Экстерна теперь можно загружать и отправлять отчеты ФНС и Росстат пачками. Это быстрее, а проверки работают между разными видами отчетов";
        /// <summary>
        /// This is static readonly rather than const because Environment.NewLine is not a
        /// compile-time constant.
        /// </summary>
        private static readonly string twoLineText = "В веб-версии Экстерна теперь можно загружать и отправлять отчеты ФНС и Росстат пачками." + Environment.NewLine + "Это быстрее, а проверки работают между разными видами отчетов";
        private const int minimumTwoLineWidth = 450;
        private IContainer components;
        private TableLayoutPanel mainTableLayoutPanel;
        private PictureBox closeButtonPictureBox;
        private TableLayoutPanel textTableLayoutPanel;
        private Label mainTextLabel;
        private CenterImageUserControl mainImageUserControl;
        private PictureBox goToWebButton;
    }
}

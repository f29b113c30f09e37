/*
 * Panel shown when no databases were found, with an image, a message, a hint on creating a
 * database and an OK button that raises OkClicked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TelnoVik.LIT.ReportsSender.Configurator.Images;

namespace TelnoVik.LIT.ReportsSender.Settings.DbSettings.SelectDbName
{
    public class DbNamesNotFoundControl : UserControl
    {
        private IContainer components;
        private TableLayoutPanel layoutPanel;
        private Label notFoundLabel;
        private Button okButton;
        private Label howToCreateLabel;
        private PictureBox pictureBox;

        public DbNamesNotFoundControl()
        {
            InitializeComponent();
            // Set after InitializeComponent, which creates pictureBox.
            pictureBox.Image = ConfiguratorImages.SearchEmptyResult;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            OkClicked(this, EventArgs.Empty);
        }

        /// <summary>
        /// Starts with an empty handler, so okButton_Click can raise it without a null check even
        /// when nothing is subscribed.
        /// </summary>
        public event EventHandler OkClicked = (a, b) => { };

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            layoutPanel = new TableLayoutPanel();
            notFoundLabel = new Label();
            howToCreateLabel = new Label();
            pictureBox = new PictureBox();
            okButton = new Button();
            layoutPanel.SuspendLayout();
            ((ISupportInitialize)pictureBox).BeginInit();
            SuspendLayout();
            // 
            // layoutPanel
            // 
            layoutPanel.ColumnCount = 3;
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 290F));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            layoutPanel.Controls.Add(notFoundLabel, 1, 2);
            layoutPanel.Controls.Add(howToCreateLabel, 1, 3);
            layoutPanel.Controls.Add(pictureBox, 1, 1);
            layoutPanel.Controls.Add(okButton, 1, 4);
            layoutPanel.Dock = DockStyle.Fill;
            layoutPanel.Location = new Point(0, 0);
            layoutPanel.Name = "layoutPanel";
            layoutPanel.RowCount = 6;
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            layoutPanel.RowStyles.Add(new RowStyle());
            layoutPanel.RowStyles.Add(new RowStyle());
            layoutPanel.RowStyles.Add(new RowStyle());
            layoutPanel.RowStyles.Add(new RowStyle());
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            layoutPanel.Size = new Size(368, 315);
            layoutPanel.TabIndex = 2;
            // 
            // notFoundLabel
            // 
            notFoundLabel.AutoSize = true;
            notFoundLabel.Dock = DockStyle.Fill;
            notFoundLabel.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 204);
            notFoundLabel.ForeColor = Color.FromArgb(0, 163, 225);
            notFoundLabel.Location = new Point(42, 165);
            notFoundLabel.Margin = new Padding(3);
            notFoundLabel.Name = "notFoundLabel";
            notFoundLabel.Size = new Size(284, 36);
            notFoundLabel.TabIndex = 5;
            notFoundLabel.Text = "Не найдено базы данных\r\nЭкстерн Лайт";
            notFoundLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // howToCreateLabel
            // 
            howToCreateLabel.AutoSize = true;
            howToCreateLabel.Dock = DockStyle.Fill;
            howToCreateLabel.Location = new Point(42, 207);
            howToCreateLabel.Margin = new Padding(3);
            howToCreateLabel.Name = "howToCreateLabel";
            howToCreateLabel.Size = new Size(284, 52);
            howToCreateLabel.TabIndex = 7;
            howToCreateLabel.Text = "Для создания базы данных необходимо перейти к\u00A0окну «Параметры соединения с\u00A0базой данных», ввести ее имя в поле «Имя базы данных» и\u00A0нажать\u00A0«Сохранить».\r\n";
            howToCreateLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // pictureBox
            // 
            pictureBox.Anchor = AnchorStyles.None;
            pictureBox.Location = new Point(120, 31);
            pictureBox.Name = "pictureBox";
            pictureBox.Size = new Size(128, 128);
            pictureBox.TabIndex = 8;
            pictureBox.TabStop = false;
            // 
            // okButton
            // 
            okButton.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;
            okButton.Location = new Point(146, 265);
            okButton.Name = "okButton";
            okButton.Size = new Size(75, 23);
            okButton.TabIndex = 6;
            okButton.Text = "OK";
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += okButton_Click;
            // 
            // DbNamesNotFoundControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Control;
            Controls.Add(layoutPanel);
            Name = "DbNamesNotFoundControl";
            Size = new Size(368, 315);
            layoutPanel.ResumeLayout(false);
            layoutPanel.PerformLayout();
            ((ISupportInitialize)pictureBox).EndInit();
            ResumeLayout(false);
        }
    }
}

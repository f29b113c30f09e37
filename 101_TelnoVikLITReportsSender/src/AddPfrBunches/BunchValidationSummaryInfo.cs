/*
 * Shows a validation summary as a two-column table with an error row above a warning row. Each row
 * has an icon caption cell and a cell whose label lists all messages, one per line.
 * BindValidations stores the lists, fills the labels, then collapses any row with no messages and
 * hides its panels. ErrorColor and WarningColor recolor both cells of a row together.
 * GetPreferredSize resizes the message cells to their labels before asking the table for its size.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using TelnoVik.LIT.ReportsSender.Images;

namespace TelnoVik.LIT.ReportsSender.AddPfrBunches
{
    public class BunchValidationSummaryInfo : UserControl
    {
        public BunchValidationSummaryInfo()
        {
            InitializeComponent();
            InitializeComponentCustom();
        }

        private void InitializeComponentCustom()
        {
            // Icons are assigned only outside design mode, so the designer keeps the null images
            // set in InitializeComponent.
            if (!DesignMode)
            {
                errorImageLabel.Image = ReportsSenderImagesAccessor.Error.Small;
                warningImageLabel.Image = ReportsSenderImagesAccessor.Warning.Small;
            }
        }

        public void BindValidations(IList<string> errors, IList<string> warnings)
        {
            Errors = errors;
            Warnings = warnings;

            BindInternal();
        }

        public Color ErrorColor
        {
            // The getter reads only the first panel, and the setter keeps both panels in the row
            // the same color.
            get { return errorPanel1.BackColor; }
            set
            {
                errorPanel1.BackColor = value;
                errorPanel2.BackColor = value;
            }
        }

        public Color WarningColor
        {
            get { return warningPanel1.BackColor; }
            set
            {
                warningPanel1.BackColor = value;
                warningPanel2.BackColor = value;
            }
        }

        private void BindInternal()
        {
            var hasErrors = Errors != null && Errors.Count > 0;
            var hasWarnings = Warnings != null && Warnings.Count > 0;

            // For example, errors "A" and "B" give a two-line text. With no errors the text is
            // cleared to null.
            errorsLabel.Text = hasErrors ? string.Join(Environment.NewLine, Errors.ToArray()) : null;
            warningsLabel.Text = hasWarnings ? string.Join(Environment.NewLine, Warnings.ToArray()) : null;

            UpdateLayout(hasErrors, hasWarnings);
        }

        private void UpdateLayout(bool hasErrors, bool hasWarnings)
        {
            errorPanel1.Visible = errorPanel2.Visible = hasErrors;
            // A row with messages is auto-sized so it can grow with a multi-line label. An empty
            // row becomes absolute height 0, which collapses it.
            layoutPanel.RowStyles[0].SizeType = hasErrors ? SizeType.AutoSize : SizeType.Absolute;
            layoutPanel.RowStyles[0].Height = hasErrors ? 20 : 0;

            warningPanel1.Visible = warningPanel2.Visible = hasWarnings;
            layoutPanel.RowStyles[1].SizeType = hasWarnings ? SizeType.AutoSize : SizeType.Absolute;
            layoutPanel.RowStyles[1].Height = hasWarnings ? 20 : 0;
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            if (DesignMode)
                return base.GetPreferredSize(proposedSize);
            // Почему-то таблица не растягивает свои ячейки до нужной высоты
            // Если не занимать ей всю площадь.
            errorPanel2.Height = errorsLabel.Height + errorsLabel.Margin.Top + errorsLabel.Margin.Bottom;
            warningPanel2.Height = warningsLabel.Height + warningsLabel.Margin.Top + warningsLabel.Margin.Bottom;
            // The control's preferred size is the table's own, computed after the cell heights
            // above have been set.
            return layoutPanel.GetPreferredSize(proposedSize);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            layoutPanel = new TableLayoutPanel();
            errorPanel1 = new Panel();
            errorImageLabel = new TelnoVik.LIT.KELite.Tools.GUIControls.ImageLabel();
            errorPanel2 = new Panel();
            errorsLabel = new Label();
            warningPanel1 = new Panel();
            warningImageLabel = new TelnoVik.LIT.KELite.Tools.GUIControls.ImageLabel();
            warningPanel2 = new Panel();
            warningsLabel = new Label();
            layoutPanel.SuspendLayout();
            errorPanel1.SuspendLayout();
            errorPanel2.SuspendLayout();
            warningPanel1.SuspendLayout();
            warningPanel2.SuspendLayout();
            SuspendLayout();

            layoutPanel.ColumnCount = 2;
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130F));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            layoutPanel.Controls.Add(errorPanel1, 0, 0);
            layoutPanel.Controls.Add(errorPanel2, 1, 0);
            layoutPanel.Controls.Add(warningPanel1, 0, 1);
            layoutPanel.Controls.Add(warningPanel2, 1, 1);
            layoutPanel.Dock = DockStyle.Fill;
            layoutPanel.Location = new Point(0, 0);
            layoutPanel.Margin = new Padding(0);
            layoutPanel.Name = "layoutPanel";
            layoutPanel.RowCount = 2;
            layoutPanel.RowStyles.Add(new RowStyle());
            layoutPanel.RowStyles.Add(new RowStyle());
            layoutPanel.Size = new Size(472, 40);
            layoutPanel.TabIndex = 0;

            errorPanel1.BackColor = Color.FromArgb(255, 192, 192);
            errorPanel1.Controls.Add(errorImageLabel);
            errorPanel1.Dock = DockStyle.Fill;
            errorPanel1.Location = new Point(0, 0);
            errorPanel1.Margin = new Padding(0);
            errorPanel1.Name = "errorPanel1";
            errorPanel1.Size = new Size(130, 20);
            errorPanel1.TabIndex = 4;
            errorImageLabel.AutoSize = true;
            errorImageLabel.BackColor = Color.Transparent;
            errorImageLabel.Image = null;
            errorImageLabel.ImageMargin = new Padding(8, 0, 0, 0);
            errorImageLabel.Location = new Point(0, 4);
            errorImageLabel.Margin = new Padding(0);
            errorImageLabel.Text = "Ошибки:";
            errorImageLabel.MessageMargin = new Padding(0, 3, 0, 0);
            errorImageLabel.Name = "errorImageLabel";
            errorImageLabel.Size = new Size(130, 16);
            errorImageLabel.TabIndex = 0;

            errorPanel2.BackColor = Color.FromArgb(255, 192, 192);
            errorPanel2.Controls.Add(errorsLabel);
            errorPanel2.Dock = DockStyle.Fill;
            errorPanel2.Location = new Point(130, 0);
            errorPanel2.Margin = new Padding(0);
            errorPanel2.Name = "errorPanel2";
            errorPanel2.Size = new Size(342, 20);
            errorPanel2.TabIndex = 5;
            errorsLabel.AutoSize = true;
            errorsLabel.BackColor = Color.Transparent;
            errorsLabel.Location = new Point(3, 7);
            errorsLabel.Margin = new Padding(3, 3, 3, 7);
            errorsLabel.Name = "errorsLabel";
            errorsLabel.Size = new Size(86, 13);
            errorsLabel.TabIndex = 2;
            errorsLabel.Text = "Тексты ошибок";

            warningPanel1.BackColor = Color.FromArgb(255, 255, 192);
            warningPanel1.Controls.Add(warningImageLabel);
            warningPanel1.Dock = DockStyle.Fill;
            warningPanel1.Location = new Point(0, 20);
            warningPanel1.Margin = new Padding(0);
            warningPanel1.Name = "warningPanel1";
            warningPanel1.Size = new Size(130, 20);
            warningPanel1.TabIndex = 6;
            warningImageLabel.AutoSize = true;
            warningImageLabel.BackColor = Color.Transparent;
            warningImageLabel.Image = null;
            warningImageLabel.ImageMargin = new Padding(8, 0, 0, 0);
            warningImageLabel.Location = new Point(0, 4);
            warningImageLabel.Margin = new Padding(0);
            warningImageLabel.Text = "Предупреждения:";
            warningImageLabel.MessageMargin = new Padding(0, 3, 0, 0);
            warningImageLabel.Name = "warningImageLabel";
            warningImageLabel.Size = new Size(130, 16);
            warningImageLabel.TabIndex = 1;

            warningPanel2.BackColor = Color.FromArgb(255, 255, 192);
            warningPanel2.Controls.Add(warningsLabel);
            warningPanel2.Dock = DockStyle.Fill;
            warningPanel2.Location = new Point(130, 20);
            warningPanel2.Margin = new Padding(0);
            warningPanel2.Name = "warningPanel2";
            warningPanel2.Size = new Size(342, 20);
            warningPanel2.TabIndex = 7;
            warningsLabel.AutoSize = true;
            warningsLabel.BackColor = Color.Transparent;
            warningsLabel.Location = new Point(3, 7);
            warningsLabel.Margin = new Padding(3, 3, 3, 7);
            warningsLabel.Name = "warningsLabel";
            warningsLabel.Size = new Size(133, 13);
            warningsLabel.TabIndex = 3;
            warningsLabel.Text = "Тексты предупреждений";

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(layoutPanel);
            Name = "BunchValidationSummaryInfo";
            Size = new Size(472, 40);
            layoutPanel.ResumeLayout(false);
            errorPanel1.ResumeLayout(false);
            errorPanel1.PerformLayout();
            errorPanel2.ResumeLayout(false);
            errorPanel2.PerformLayout();
            warningPanel1.ResumeLayout(false);
            warningPanel1.PerformLayout();
            warningPanel2.ResumeLayout(false);
            warningPanel2.PerformLayout();
            ResumeLayout(false);
        }

        private IContainer components;
        private TableLayoutPanel layoutPanel;
        private TelnoVik.LIT.KELite.Tools.GUIControls.ImageLabel errorImageLabel;
        private TelnoVik.LIT.KELite.Tools.GUIControls.ImageLabel warningImageLabel;
        private Label errorsLabel;
        private Label warningsLabel;
        private Panel errorPanel1;
        private Panel errorPanel2;
        private Panel warningPanel1;
        private Panel warningPanel2;
        /// <summary>
        /// May become null after binding. BindInternal checks for null before use.
        /// </summary>
        private IList<string> Errors = new List<string>();
        private IList<string> Warnings = new List<string>();
    }
}

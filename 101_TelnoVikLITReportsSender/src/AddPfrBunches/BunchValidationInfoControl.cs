/*
 * Shows validation errors and warnings as a top-down stack of labels in a flicker-free flow panel,
 * rebuilt from scratch on every BindValidations call. If either list holds more than one message,
 * each non-empty group becomes an icon-and-title header followed by one bulleted label per
 * message. Otherwise each group is a single icon label carrying its only message. Mouse presses on
 * the panel and on every generated label are re-raised as this control's own MouseDown. When
 * BorderColor is set, OnPaint draws a left and a bottom edge line.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Tools.GUIControls;
using TelnoVik.LIT.ReportsSender.Gui.FlickerFreeControls;
using TelnoVik.LIT.ReportsSender.Images;

namespace TelnoVik.LIT.ReportsSender.AddPfrBunches
{
    public class BunchValidationInfoControl : UserControl
    {
        public BunchValidationInfoControl()
        {
            InitializeComponent();

            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            flowLayoutPanel.MouseDown += BubblingMouseDown;
        }

        public void BindValidations(IList<string> errors, IList<string> warnings)
        {
            Errors = errors;
            Warnings = warnings;

            BindInternal();
        }

        private void BindInternal()
        {
            // Handlers are detached before Clear because Clear only removes the labels and would
            // leave them still wired to this control.
            foreach(Control control in flowLayoutPanel.Controls)
                control.MouseDown -= BubblingMouseDown;

            flowLayoutPanel.Controls.Clear();

            // One flag governs both groups. For example, with one error and three warnings, the
            // error group also gets its title header and a single bullet, so both groups look
            // alike.
            var renderAsList = (Errors != null && Errors.Count > 1) || (Warnings != null && Warnings.Count > 1);
            BindValidationInfos(ReportsSenderImagesAccessor.Error.Small, DefaultErrorsTitle, Errors, renderAsList);
            BindValidationInfos(ReportsSenderImagesAccessor.Warning.Small, DefaultWarningsTitle, Warnings, renderAsList);

            if (flowLayoutPanel.Controls.Count > 0)
            {
                var lastControl = flowLayoutPanel.Controls[flowLayoutPanel.Controls.Count - 1];
                // Adds 2 px below the last label only. For example, a bullet margin of (20,0,0,0)
                // becomes (20,0,0,2).
                lastControl.Margin = new Padding(lastControl.Margin.Left, lastControl.Margin.Top, lastControl.Margin.Right, lastControl.Margin.Bottom + 2);
            }
        }

        public Color BorderColor { get; set; }

        private void BindValidationInfos(Image validationImage, string validationsTitle, IList<string> validationsMessages, bool renderAsList)
        {
            // A null or empty group adds nothing, so that group's icon disappears entirely.
            if (validationsMessages == null || validationsMessages.Count == 0)
                return;
            // In list mode the icon row shows the group title. Otherwise it shows the group's only
            // message.
            flowLayoutPanel.Controls.Add(CreateImageLabelDraft(validationImage, renderAsList ? validationsTitle : validationsMessages[0]));
            if (!renderAsList)
                return;
            foreach(var validationsMessage in validationsMessages)
                flowLayoutPanel.Controls.Add(CreateLabelDraft(String.Format(ValidationFormat, validationsMessage)));
        }

        private Control CreateImageLabelDraft(Image image, string message)
        {
            var el = new ImageLabel
                {
                    AutoSize = true,
                    Image = image,
                    Text = message,
                    Dock = DockStyle.Top,
                    Margin = new Padding(0),
                    Padding = new Padding(0),
                    ImageMargin = new Padding(2, 0, 0, 0),
                    MessageMargin = new Padding(0, 3, 0, 0)
                };
            el.MouseDown += BubblingMouseDown;
            return el;
        }

        private Control CreateLabelDraft(string text)
        {
            var el = new Label
                {
                    Text = text,
                    AutoSize = true,
                    Dock = DockStyle.Top,
                    Margin = new Padding(20, 0, 0, 0),
                    Padding = new Padding(0),
                };
            el.MouseDown += BubblingMouseDown;
            return el;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Color.Empty is the default, so no border is drawn unless a caller assigns
            // BorderColor.
            if (!BorderColor.IsEmpty)
            {
                var pen = new Pen(BorderColor);
                // Uses the larger of the preferred and actual size on each axis, so the lines
                // reach the full extent of the content even when it is bigger than the current
                // bounds.
                var renderingSize = new Size(Math.Max(PreferredSize.Width, Size.Width), Math.Max(PreferredSize.Height, Size.Height));
                e.Graphics.DrawLine(pen, 0, 0, 0, renderingSize.Height - 1);
                e.Graphics.DrawLine(pen, 0, renderingSize.Height - 1, renderingSize.Width, renderingSize.Height - 1);
            }
        }

        /// <summary>
        /// Lets subscribers to this control's MouseDown receive presses that land on the inner
        /// panel or any label.
        /// </summary>
        private void BubblingMouseDown(object sender, MouseEventArgs e)
        {
            OnMouseDown(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            flowLayoutPanel = new FlickerFreeFlowLayoutPanel();
            SuspendLayout();

            flowLayoutPanel.AutoSize = true;
            flowLayoutPanel.Dock = DockStyle.Fill;
            flowLayoutPanel.FlowDirection = FlowDirection.TopDown;
            flowLayoutPanel.Location = new Point(0, 0);
            flowLayoutPanel.Margin = new Padding(0);
            flowLayoutPanel.Name = "flowLayoutPanel";
            flowLayoutPanel.Size = new Size(380, 22);
            flowLayoutPanel.TabIndex = 0;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(flowLayoutPanel);
            Name = "BunchValidationInfoControl";
            Size = new Size(380, 22);
            ResumeLayout(false);
            PerformLayout();
        }

        private const string DefaultErrorsTitle = "Ошибки: "; 
        private const string DefaultWarningsTitle = "Предупреждения: "; 
        /// <summary>
        /// Bullet text for list mode. Together with the label's 20 px left margin, it indents
        /// messages under their header.
        /// </summary>
        private const string ValidationFormat = "•   {0}";

        private IContainer components;
        private FlickerFreeFlowLayoutPanel flowLayoutPanel;

        /// <summary>
        /// Starts empty, but BindValidations may store null, which BindInternal treats the same as
        /// empty.
        /// </summary>
        private IList<string> Errors = new List<string>();
        private IList<string> Warnings = new List<string>();
    }
}

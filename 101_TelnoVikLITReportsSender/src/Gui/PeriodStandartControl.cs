using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    /// <summary>
    /// A date, or a period of two dates, picked in calendars under a caption. The period runs from the earlier date to
    /// the later one, whichever calendar holds it.
    /// </summary>
    public class PeriodStandartControl : UserControl
    {
        public PeriodStandartControl()
        {
            captionLabel = new Label {AutoSize = true, Margin = new Padding(0, 4, 3, 0)};
            fromPicker = new DateTimePicker {Format = DateTimePickerFormat.Short, Width = 100};
            dashLabel = new Label {AutoSize = true, Text = "—", Margin = new Padding(0, 4, 0, 0)};
            toPicker = new DateTimePicker {Format = DateTimePickerFormat.Short, Width = 100};
            LayoutPanel = new FlowLayoutPanel {Dock = DockStyle.Fill, AutoSize = true, WrapContents = true};
            LayoutPanel.Controls.AddRange(new Control[] {captionLabel, fromPicker, dashLabel, toPicker});
            Controls.Add(LayoutPanel);
            foreach (Control control in new Control[] {fromPicker, toPicker})
                control.KeyDown += (sender, args) => OnKeyDown(args);
            captionLabel.Visible = false;
            SelectDefault();
            SetMode(true);
        }

        /// <summary>The text before the calendars; none when empty.</summary>
        public string Caption
        {
            get => captionLabel.Text;
            set
            {
                captionLabel.Text = value ?? string.Empty;
                captionLabel.Visible = !string.IsNullOrEmpty(value);
            }
        }

        /// <summary>Whether the second calendar (the end of a period) is offered; without it the period is the one date.</summary>
        public void SetMode(bool periodEnabled)
        {
            isPeriod = periodEnabled;
            dashLabel.Visible = periodEnabled;
            toPicker.Visible = periodEnabled;
        }

        public TimeInterval GetInterval()
        {
            var first = fromPicker.Value.Date;
            var second = isPeriod ? toPicker.Value.Date : first;
            return first <= second ? new TimeInterval(first, second) : new TimeInterval(second, first);
        }

        /// <summary>Both calendars show today.</summary>
        public void SelectDefault()
        {
            fromPicker.Value = DateTime.Today;
            toPicker.Value = DateTime.Today;
        }

        /// <summary>The input goes to the first calendar.</summary>
        public new void Select()
        {
            fromPicker.Select();
        }

        protected FlowLayoutPanel LayoutPanel { get; }

        protected void SetCalendarsEnabled(bool enabled)
        {
            fromPicker.Enabled = enabled;
            toPicker.Enabled = enabled;
        }

        private readonly Label captionLabel;
        private readonly DateTimePicker fromPicker;
        private readonly Label dashLabel;
        private readonly DateTimePicker toPicker;
        private bool isPeriod;
    }

    /// <summary>A period, or any date at all (the box "any" ticked, the calendars off).</summary>
    public class PeriodStandartControlWithAny : PeriodStandartControl
    {
        public PeriodStandartControlWithAny()
        {
            anyCheckBox = new CheckBox {AutoSize = true, Text = "Любая", Checked = true};
            anyCheckBox.CheckedChanged += (sender, args) => SetCalendarsEnabled(!anyCheckBox.Checked);
            anyCheckBox.KeyDown += (sender, args) => OnKeyDown(args);
            LayoutPanel.Controls.Add(anyCheckBox);
            LayoutPanel.Controls.SetChildIndex(anyCheckBox, 1);
            SetCalendarsEnabled(false);
        }

        public string AnyCaption
        {
            get => anyCheckBox.Text;
            set => anyCheckBox.Text = value;
        }

        public bool IsAnySelected => anyCheckBox.Checked;

        public TimeInterval Interval => GetInterval();

        public void SelectAny()
        {
            anyCheckBox.Checked = true;
        }

        private readonly CheckBox anyCheckBox;
    }
}

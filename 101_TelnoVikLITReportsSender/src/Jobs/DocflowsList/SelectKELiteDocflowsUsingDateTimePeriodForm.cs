/*
 * Shows a dialog for choosing a send-date range over a set of docflows with two track bars. The
 * constructor sorts every send time into a list, and each track bar position is an index into that
 * list, so the bars step through docflows rather than calendar days. The scroll handlers keep the
 * start index at or below the end index and refresh the period and count labels. GetChosenDocflows
 * turns the two indices back into timestamps and filters the original collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Docflows.Models;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.Jobs.DocflowsList
{
    public class SelectKELiteDocflowsUsingDateTimePeriodForm : Form
    {
        public SelectKELiteDocflowsUsingDateTimePeriodForm([NotNull] IAccount account, [NotNull] ICollection<KELiteDocflow> keLiteDocflowsCollection)
        {
            this.account = account ?? throw new ArgumentNullException(nameof(account));
            this.keLiteDocflowsCollection = keLiteDocflowsCollection ?? throw new ArgumentNullException(nameof(keLiteDocflowsCollection));
            // This list must be built before InitializeGui, which reads it. An empty collection
            // makes InitializeGui's index [0] throw ArgumentOutOfRangeException.
            docflowSendTimeList = ExtractSendDateTimeCollectionFrom(keLiteDocflowsCollection);
            InitializeComponent();
            InitializeGui();
        }

        public IEnumerable<KELiteDocflow> GetChosenDocflows()
        {
            var fromDateTime = docflowSendTimeList[fromTrackBar.Value];
            var toDateTime = docflowSendTimeList[toTrackBar.Value];
            // Both bounds are inclusive and compared by timestamp, not by index. Docflows sharing
            // a bound's time are all returned. With sorted times [t1, t2, t2, t3] and indices
            // 0..1, the count label shows 2 but three docflows match. The query runs lazily when
            // the result is enumerated.
            return keLiteDocflowsCollection.Where(x => fromDateTime <= x.SendDateTime && x.SendDateTime <= toDateTime);
        }

        private List<DateTime> ExtractSendDateTimeCollectionFrom(ICollection<KELiteDocflow> keLiteDocflowsCollection)
        {
            return keLiteDocflowsCollection.Select(x => x.SendDateTime).OrderBy(x => x).ToList();
        }

        private void InitializeGui()
        {
            var docflowCount = docflowSendTimeList.Count;
            var firstDateString = ToString(docflowSendTimeList[0], "d MMMM yyyy 'г.'");
            var lastDateString = ToString(docflowSendTimeList[docflowCount - 1], "d MMMM yyyy 'г.'");
            Text = $"Скачивание документов за период для \"{account.Title}\"";
            infoLabel.Text = $"На сервере доступно {docflowCount} {TextHelper.GetSuitableWord(docflowCount, "отчет")} с {firstDateString} по {lastDateString} Вы можете скачать часть из них, указав нужный период.";

            fromDateLabel.Text = firstDateString;
            fromTrackBar.Minimum = 0;
            // Both bars span the sorted list's indices 0..count-1. One docflow gives a range of
            // 0..0.
            fromTrackBar.Maximum = docflowCount - 1;
            fromTrackBar.Value = 0;

            toDateLabel.Text = lastDateString;
            toTrackBar.Minimum = 0;
            toTrackBar.Maximum = docflowCount - 1;
            toTrackBar.Value = docflowCount - 1;

            // Fills the selection labels for the initial full range.
            TrackBarScroll();
        }

        private void fromTrackBar_Scroll(object sender, EventArgs e)
        {
            // Clamps the start bar so it never passes the end bar. TrackBarScroll then always sees
            // from <= to.
            if (fromTrackBar.Value > toTrackBar.Value)
                fromTrackBar.Value = toTrackBar.Value;
            TrackBarScroll();
        }

        private void toTrackBar_Scroll(object sender, EventArgs e)
        {
            // Mirror clamp for the end bar.
            if (toTrackBar.Value < fromTrackBar.Value)
                toTrackBar.Value = fromTrackBar.Value;
            TrackBarScroll();
        }

        private void TrackBarScroll()
        {
            var selectedFromValue = fromTrackBar.Value;
            var selectedToValue = toTrackBar.Value;
            // Inclusive index span. For example, from 2 to 5 gives 4.
            var count = selectedToValue - selectedFromValue + 1;
            selectedFromDateLabel.Text = $"{ToString(docflowSendTimeList[selectedFromValue], "d MMMM yyyy")} — {ToString(docflowSendTimeList[selectedToValue], "d MMMM yyyy")}";
            selectedCountLabel.Text = count.ToString();
        }

        private string ToString(DateTime dateTime, string format)
        {
            // Formats with RussianEncodings.CultureInfo, so "MMMM" yields that culture's month
            // names.
            return dateTime.ToString(format, RussianEncodings.CultureInfo);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private readonly IAccount account;
        private readonly ICollection<KELiteDocflow> keLiteDocflowsCollection;
        private readonly List<DateTime> docflowSendTimeList;

        #region INIT

        private Button cancelButton;
        private Button okButton;
        private Label toDateLabel;
        private Label fromDateLabel;
        private TrackBar fromTrackBar;
        private TrackBar toTrackBar;
        private Label questionLabel;
        private Label infoLabel;
        private Label fromLabel;
        private Label toLabel;
        private Label selectedCountLabel;
        private Label selectedFromDateLabel;
        private Label selectedDocflowsCountLabel;
        private Label selectedDateTimePeriodLabel;
        private Container components;

        private void InitializeComponent()
        {
            cancelButton = new Button();
            okButton = new Button();
            toDateLabel = new Label();
            fromDateLabel = new Label();
            fromTrackBar = new TrackBar();
            questionLabel = new Label();
            infoLabel = new Label();
            toTrackBar = new TrackBar();
            fromLabel = new Label();
            toLabel = new Label();
            selectedCountLabel = new Label();
            selectedFromDateLabel = new Label();
            selectedDocflowsCountLabel = new Label();
            selectedDateTimePeriodLabel = new Label();
            ((ISupportInitialize)fromTrackBar).BeginInit();
            ((ISupportInitialize)toTrackBar).BeginInit();
            SuspendLayout();
            // 
            // cancelButton
            // 
            cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.FlatStyle = FlatStyle.System;
            cancelButton.Location = new Point(480, 280);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(75, 23);
            cancelButton.TabIndex = 17;
            cancelButton.Text = "Отмена";
            // 
            // okButton
            // 
            okButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            okButton.DialogResult = DialogResult.OK;
            okButton.FlatStyle = FlatStyle.System;
            okButton.Location = new Point(392, 280);
            okButton.Name = "okButton";
            okButton.Size = new Size(75, 23);
            okButton.TabIndex = 16;
            okButton.Text = "Скачать";
            // 
            // toDateLabel
            // 
            toDateLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            toDateLabel.AutoSize = true;
            toDateLabel.FlatStyle = FlatStyle.System;
            toDateLabel.Location = new Point(456, 128);
            toDateLabel.Name = "toDateLabel";
            toDateLabel.Size = new Size(96, 13);
            toDateLabel.TabIndex = 14;
            toDateLabel.Text = "30 января 2007 г.";
            toDateLabel.TextAlign = ContentAlignment.TopRight;
            // 
            // fromDateLabel
            // 
            fromDateLabel.AutoSize = true;
            fromDateLabel.FlatStyle = FlatStyle.System;
            fromDateLabel.Location = new Point(64, 128);
            fromDateLabel.Name = "fromDateLabel";
            fromDateLabel.Size = new Size(90, 13);
            fromDateLabel.TabIndex = 13;
            fromDateLabel.Text = "2 апреля 2006 г.";
            // 
            // fromTrackBar
            // 
            fromTrackBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            fromTrackBar.Location = new Point(64, 88);
            fromTrackBar.Name = "fromTrackBar";
            fromTrackBar.Size = new Size(480, 45);
            fromTrackBar.TabIndex = 12;
            fromTrackBar.TickFrequency = 0;
            fromTrackBar.TickStyle = TickStyle.Both;
            fromTrackBar.Scroll += fromTrackBar_Scroll;
            // 
            // questionLabel
            // 
            questionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            questionLabel.FlatStyle = FlatStyle.System;
            questionLabel.Location = new Point(25, 56);
            questionLabel.Name = "questionLabel";
            questionLabel.Size = new Size(528, 16);
            questionLabel.TabIndex = 11;
            questionLabel.Text = "За какой период скачать документы?";
            // 
            // infoLabel
            // 
            infoLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            infoLabel.FlatStyle = FlatStyle.System;
            infoLabel.Location = new Point(25, 16);
            infoLabel.Name = "infoLabel";
            infoLabel.Size = new Size(528, 32);
            infoLabel.TabIndex = 10;
            infoLabel.Text = "На сервере доступно ____ отчетов с ______ по ______. Вы можете скачать часть из них, указав нужный период.";
            // 
            // toTrackBar
            // 
            toTrackBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            toTrackBar.Location = new Point(64, 136);
            toTrackBar.Name = "toTrackBar";
            toTrackBar.Size = new Size(480, 45);
            toTrackBar.TabIndex = 15;
            toTrackBar.TickFrequency = 0;
            toTrackBar.TickStyle = TickStyle.Both;
            toTrackBar.Scroll += toTrackBar_Scroll;
            // 
            // fromLabel
            // 
            fromLabel.AutoSize = true;
            fromLabel.FlatStyle = FlatStyle.System;
            fromLabel.Location = new Point(40, 104);
            fromLabel.Name = "fromLabel";
            fromLabel.Size = new Size(17, 13);
            fromLabel.TabIndex = 19;
            fromLabel.Text = "С:";
            // 
            // toLabel
            // 
            toLabel.AutoSize = true;
            toLabel.FlatStyle = FlatStyle.System;
            toLabel.Location = new Point(40, 152);
            toLabel.Name = "toLabel";
            toLabel.Size = new Size(24, 13);
            toLabel.TabIndex = 20;
            toLabel.Text = "По:";
            // 
            // selectedCountLabel
            // 
            selectedCountLabel.FlatStyle = FlatStyle.System;
            selectedCountLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            selectedCountLabel.Location = new Point(145, 230);
            selectedCountLabel.Name = "selectedCountLabel";
            selectedCountLabel.Size = new Size(50, 13);
            selectedCountLabel.TabIndex = 25;
            selectedCountLabel.Text = "3428";
            selectedCountLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // selectedFromDateLabel
            // 
            selectedFromDateLabel.FlatStyle = FlatStyle.System;
            selectedFromDateLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            selectedFromDateLabel.Location = new Point(145, 200);
            selectedFromDateLabel.Name = "selectedFromDateLabel";
            selectedFromDateLabel.Size = new Size(250, 13);
            selectedFromDateLabel.TabIndex = 24;
            selectedFromDateLabel.Text = "15 сентября 2000 — 18 сентября 2006";
            selectedFromDateLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // selectedDocflowsCountLabel
            // 
            selectedDocflowsCountLabel.FlatStyle = FlatStyle.System;
            selectedDocflowsCountLabel.Location = new Point(25, 230);
            selectedDocflowsCountLabel.Name = "selectedDocflowsCountLabel";
            selectedDocflowsCountLabel.Size = new Size(115, 13);
            selectedDocflowsCountLabel.TabIndex = 22;
            selectedDocflowsCountLabel.Text = "Количество отчетов";
            selectedDocflowsCountLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // selectedDateTimePeriodLabel
            // 
            selectedDateTimePeriodLabel.FlatStyle = FlatStyle.System;
            selectedDateTimePeriodLabel.Location = new Point(25, 200);
            selectedDateTimePeriodLabel.Name = "selectedDateTimePeriodLabel";
            selectedDateTimePeriodLabel.Size = new Size(115, 13);
            selectedDateTimePeriodLabel.TabIndex = 21;
            selectedDateTimePeriodLabel.Text = "Период скачивания";
            selectedDateTimePeriodLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // SelectKELiteDocflowsUsingDateTimePeriodForm
            // 
            AcceptButton = okButton;
            AutoScaleBaseSize = new Size(5, 13);
            CancelButton = cancelButton;
            ClientSize = new Size(576, 312);
            Controls.Add(selectedCountLabel);
            Controls.Add(selectedFromDateLabel);
            Controls.Add(selectedDocflowsCountLabel);
            Controls.Add(selectedDateTimePeriodLabel);
            Controls.Add(toLabel);
            Controls.Add(fromLabel);
            Controls.Add(toDateLabel);
            Controls.Add(fromDateLabel);
            Controls.Add(toTrackBar);
            Controls.Add(cancelButton);
            Controls.Add(okButton);
            Controls.Add(fromTrackBar);
            Controls.Add(questionLabel);
            Controls.Add(infoLabel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SelectKELiteDocflowsUsingDateTimePeriodForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Скачивание документов за период для \"Пользователь\"";
            ((ISupportInitialize)fromTrackBar).EndInit();
            ((ISupportInitialize)toTrackBar).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}

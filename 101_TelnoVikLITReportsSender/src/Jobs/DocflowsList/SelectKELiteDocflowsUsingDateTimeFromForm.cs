/*
 * A modal dialog that lets the user choose how far back to download docflows. The constructor
 * sorts all send times, builds the layout, then fills the labels with real dates and counts. The
 * track bar selects a position in that sorted list. On each move, the selection labels are
 * refreshed. After the dialog closes, GetChosenDocflows returns the docflows from the chosen time
 * through the latest one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Docflows.Models;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.Jobs.DocflowsList {
    /// <summary>
    /// Окно, отображаемое при скачивании документов, спрашивает, за какой период скачивать.
    /// </summary>
    public class SelectKELiteDocflowsUsingDateTimeFromForm : Form {
        private Container components;
        private Label infoLabel;
        private Label questionLabel;
        private TrackBar trackBar;
        private Label label1;
        private Label label2;
        private Button okButton;
        private Button cancelButton;
        private Label fromDateLabel;
        private Label toDateLabel;
        private Label label3;
        private Label label4;
        private Label selectedFromDateLabel;
        private Label selectedCountLabel;
        private readonly IAccount account;
        private readonly ICollection<KELiteDocflow> keLiteDocflowsCollection;
        /// <summary>
        /// Send times in ascending order; a track bar value of i leaves out the i earliest entries.
        /// </summary>
        private readonly List<DateTime> docflowSendTimeList;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The sample dates and counts set here are overwritten by InitializeGui.
        /// </summary>
        private void InitializeComponent() {
            infoLabel = new Label();
            questionLabel = new Label();
            trackBar = new TrackBar();
            label1 = new Label();
            label2 = new Label();
            okButton = new Button();
            cancelButton = new Button();
            fromDateLabel = new Label();
            toDateLabel = new Label();
            label3 = new Label();
            label4 = new Label();
            selectedFromDateLabel = new Label();
            selectedCountLabel = new Label();
            ((ISupportInitialize)trackBar).BeginInit();
            SuspendLayout();
            // 
            // infoLabel
            // 
            infoLabel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            infoLabel.FlatStyle = FlatStyle.System;
            infoLabel.Location = new Point(25, 16);
            infoLabel.Name = "infoLabel";
            infoLabel.Size = new Size(528, 32);
            infoLabel.TabIndex = 0;
            infoLabel.Text = "На сервере доступно ____ отчетов с ______ по ______. Вы можете скачать часть из них, указав нужный период.";
            // 
            // questionLabel
            // 
            questionLabel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            questionLabel.FlatStyle = FlatStyle.System;
            questionLabel.Location = new Point(25, 56);
            questionLabel.Name = "questionLabel";
            questionLabel.Size = new Size(528, 16);
            questionLabel.TabIndex = 1;
            questionLabel.Text = "За какой период скачать документы?";
            // 
            // trackBar
            // 
            trackBar.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            trackBar.Location = new Point(24, 88);
            trackBar.Name = "trackBar";
            trackBar.Size = new Size(528, 45);
            trackBar.TabIndex = 2;
            trackBar.TickFrequency = 0;
            trackBar.TickStyle = TickStyle.Both;
            trackBar.Scroll += trackBar_Scroll;
            // 
            // label1
            // 
            label1.FlatStyle = FlatStyle.System;
            label1.Location = new Point(40, 140);
            label1.Name = "label1";
            label1.Size = new Size(125, 13);
            label1.TabIndex = 3;
            label1.Text = "(скачивать все)";
            // 
            // label2
            // 
            label2.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            label2.FlatStyle = FlatStyle.System;
            label2.Location = new Point(415, 140);
            label2.Name = "label2";
            label2.Size = new Size(125, 13);
            label2.TabIndex = 4;
            label2.Text = "(ничего не скачивать)";
            label2.TextAlign = ContentAlignment.TopRight;
            // 
            // okButton
            // 
            okButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            okButton.DialogResult = DialogResult.OK;
            okButton.FlatStyle = FlatStyle.System;
            okButton.Location = new Point(392, 248);
            okButton.Name = "okButton";
            okButton.Size = new Size(75, 23);
            okButton.TabIndex = 7;
            okButton.Text = "Скачать";
            // 
            // cancelButton
            // 
            cancelButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.FlatStyle = FlatStyle.System;
            cancelButton.Location = new Point(480, 248);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(75, 23);
            cancelButton.TabIndex = 8;
            cancelButton.Text = "Отмена";
            // 
            // fromDateLabel
            // 
            fromDateLabel.FlatStyle = FlatStyle.System;
            fromDateLabel.Location = new Point(40, 125);
            fromDateLabel.Name = "fromDateLabel";
            fromDateLabel.Size = new Size(100, 13);
            fromDateLabel.TabIndex = 10;
            fromDateLabel.Text = "21 апреля 2006 г.";
            // 
            // toDateLabel
            // 
            toDateLabel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            toDateLabel.FlatStyle = FlatStyle.System;
            toDateLabel.Location = new Point(440, 125);
            toDateLabel.Name = "toDateLabel";
            toDateLabel.Size = new Size(100, 13);
            toDateLabel.TabIndex = 11;
            toDateLabel.Text = "26 января 2007 г.";
            toDateLabel.TextAlign = ContentAlignment.TopRight;
            // 
            // label3
            // 
            label3.FlatStyle = FlatStyle.System;
            label3.Location = new Point(25, 190);
            label3.Name = "label3";
            label3.Size = new Size(115, 13);
            label3.TabIndex = 12;
            label3.Text = "Период скачивания";
            label3.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            label4.FlatStyle = FlatStyle.System;
            label4.Location = new Point(25, 220);
            label4.Name = "label4";
            label4.Size = new Size(115, 13);
            label4.TabIndex = 13;
            label4.Text = "Количество отчетов";
            // 
            // selectedFromDateLabel
            // 
            selectedFromDateLabel.FlatStyle = FlatStyle.System;
            selectedFromDateLabel.Font = new Font("Microsoft Sans Serif", 8.25F,
                                                  FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            selectedFromDateLabel.Location = new Point(145, 190);
            selectedFromDateLabel.Name = "selectedFromDateLabel";
            selectedFromDateLabel.Size = new Size(250, 13);
            selectedFromDateLabel.TabIndex = 15;
            selectedFromDateLabel.Text = "15 октября 2006 — 15 октября 2010";
            selectedFromDateLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // selectedCountLabel
            // 
            selectedCountLabel.FlatStyle = FlatStyle.System;
            selectedCountLabel.Font = new Font("Microsoft Sans Serif", 8.25F,
                                               FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            selectedCountLabel.Location = new Point(145, 220);
            selectedCountLabel.Name = "selectedCountLabel";
            selectedCountLabel.Size = new Size(152, 13);
            selectedCountLabel.TabIndex = 16;
            selectedCountLabel.Text = "3428";
            // 
            // SelectKELiteDocflowsUsingDateTimeFromForm
            // 
            AcceptButton = okButton;
            AutoScaleBaseSize = new Size(5, 13);
            CancelButton = cancelButton;
            ClientSize = new Size(576, 288);
            Controls.Add(selectedCountLabel);
            Controls.Add(selectedFromDateLabel);
            Controls.Add(label4);
            Controls.Add(label3);
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(toDateLabel);
            Controls.Add(fromDateLabel);
            Controls.Add(cancelButton);
            Controls.Add(okButton);
            Controls.Add(questionLabel);
            Controls.Add(infoLabel);
            Controls.Add(trackBar);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SelectKELiteDocflowsUsingDateTimeFromForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Скачивание документов для \"Пользователь\"";
            ((ISupportInitialize)trackBar).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        public SelectKELiteDocflowsUsingDateTimeFromForm([NotNull] IAccount account, [NotNull] ICollection<KELiteDocflow> keLiteDocflowsCollection) {
            this.account = account ?? throw new ArgumentNullException("account");
            this.keLiteDocflowsCollection = keLiteDocflowsCollection ?? throw new ArgumentNullException("keLiteDocflowsCollection");
            // This must run before InitializeGui, which reads the sorted list.
            docflowSendTimeList = ExtractSendDateTimeCollectionFrom(keLiteDocflowsCollection);
            InitializeComponent();
            InitializeGui();
        }

        public IEnumerable<KELiteDocflow> GetChosenDocflows() {
            // The rightmost stop equals Count and means download nothing. With 5 docflows, a value
            // of 5 gives an empty result, and a value of 2 starts at the third earliest time.
            if (trackBar.Value >= docflowSendTimeList.Count)
                return Enumerable.Empty<KELiteDocflow>();
            var fromDateTime = docflowSendTimeList[trackBar.Value];
            var toDateTime = docflowSendTimeList[docflowSendTimeList.Count - 1];
            // The filter compares times rather than positions, so every docflow with the boundary
            // time is returned. Where is lazy and runs when the caller enumerates it.
            return keLiteDocflowsCollection.Where(x => fromDateTime <= x.SendDateTime && x.SendDateTime <= toDateTime);
        }

        private List<DateTime> ExtractSendDateTimeCollectionFrom(ICollection<KELiteDocflow> keLiteDocflowsCollection) {
            return keLiteDocflowsCollection.Select(x => x.SendDateTime).OrderBy(x => x).ToList();
        }

        private void InitializeGui() {
            var reportsCount = docflowSendTimeList.Count;
            var docflowsDateStart = ToString(docflowSendTimeList[0], "d MMMM yyyy 'г.'");
            var docflowsDateTo = ToString(docflowSendTimeList[reportsCount - 1], "d MMMM yyyy 'г.'");
            Text = "Скачивание документов для \"" + account.Title + "\"";
            infoLabel.Text = string.Format("На сервере доступно {0} {1} с {2} по {3} Вы можете скачать часть из них, указав нужный период.",
                                           reportsCount, TextHelper.GetSuitableWord(reportsCount, "отчет"), docflowsDateStart, docflowsDateTo);
            fromDateLabel.Text = docflowsDateStart;
            toDateLabel.Text = docflowsDateTo;
            trackBar.Minimum = 0;
            // Maximum is Count rather than Count - 1, which adds one extra stop past the last
            // index for "nothing".
            trackBar.Maximum = reportsCount;
            trackBar.Value = 0;
            // Fills the selection labels for the starting value 0, which means all docflows.
            TrackBarScroll();
        }

        private void trackBar_Scroll(object sender, EventArgs e) {
            TrackBarScroll();
        }

        private void TrackBarScroll() {
            var fromIndex = trackBar.Value;
            var toIndex = docflowSendTimeList.Count - 1;
            // With 5 docflows, a value of 2 gives 4 - 2 + 1 = 3, and a value of 5 gives 0.
            var docflowsCount = toIndex - fromIndex + 1;
            // Math.Min keeps the rightmost stop from indexing past the end; at that stop both
            // dates show the latest time.
            selectedFromDateLabel.Text = ToString(docflowSendTimeList[Math.Min(fromIndex, toIndex)], "d MMMM yyyy") + " —" +
                                         " " + ToString(docflowSendTimeList[toIndex], "d MMMM yyyy");
            selectedCountLabel.Text = docflowsCount.ToString();
        }

        private string ToString(DateTime dateTime, string format) {
            // Formatting with this culture gives month names in Russian.
            return dateTime.ToString(format, RussianEncodings.CultureInfo);
        }
    }
}

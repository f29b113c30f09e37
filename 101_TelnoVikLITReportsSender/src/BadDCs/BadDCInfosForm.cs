/*
 * Shows a list of BadDCInfo entries and lets the user retry, remove or copy details of the
 * selected ones. UpdateListView rebuilds the rows, and each row's Tag holds the presentation made
 * by the factory; GetBadDCsSelection maps the selected rows back to BadDCInfo objects. Every
 * selection change re-enables the buttons and refills the error and hint boxes through the
 * information provider. Each button click first reports a metric with the selection count, then
 * hands the selection to the controller or the clipboard. Column clicks sort through a comparer
 * kept in each column header's Tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Metrics.DCs.Receiving;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Images;

namespace TelnoVik.LIT.ReportsSender.BadDCs
{
    public partial class BadDCInfosForm : Form
    {
        public BadDCInfosForm([NotNull] BadDCInfosController badDCInfosController, [NotNull] IBadDCInfoPresentationFactory badDCInfoPresentationFactory, [NotNull] IBadDCInformationProvider badDCInformationProvider, [NotNull] IBadDCsMetricsSender metricsSender)
        {
            if(metricsSender == null)
                throw new ArgumentNullException("metricsSender");
            InitializeComponent();
            // InitColumns has to run before any Sort, because Sort casts every column's Tag to
            // BadDCInfoComparer, and only AddColumn puts one there.
            InitColumns();
            this.badDCInfosController = badDCInfosController ?? throw new ArgumentNullException("badDCInfosController");
            this.badDCInfoPresentationFactory = badDCInfoPresentationFactory ?? throw new ArgumentNullException("badDCInfoPresentationFactory");
            this.badDCInformationProvider = badDCInformationProvider ?? throw new ArgumentNullException("badDCInformationProvider");
            this.metricsSender = metricsSender;
            // currentSortColumn stays null until the first column click, and Sort passes that
            // field to the painter.
            sortDirectionPainter = new ListViewSortDirectionMarksPainter(badDCInfoListView);
            Icon = ReportsSenderImagesAccessor.MainIcon.Icon;
        }

        public void ShowForm([NotNull] IWin32Window owner)
        {
            if(owner == null)
                throw new ArgumentNullException("owner");
            metricsSender.SubmitShowBadDCInfosFormEvent();
            // Runs before ShowDialog, so the buttons and text boxes match the current selection
            // when the modal dialog opens.
            UpdateSelection();
            ShowDialog(owner);
        }

        public void UpdateListView([NotNull] IEnumerable<BadDCInfo> badDCInfos)
        {
            if(badDCInfos == null)
                throw new ArgumentNullException("badDCInfos");
            // EndUpdate sits in finally, so redrawing resumes even if the factory throws partway
            // through the rebuild.
            badDCInfoListView.BeginUpdate();
            try
            {
                badDCInfoListView.Items.Clear();
                foreach(var badDCInfo in badDCInfos)
                {
                    var badDCInfoPresentation = badDCInfoPresentationFactory.Create(badDCInfo);
                    var item = new ListViewItem {Text = badDCInfoPresentation.Title, Tag = badDCInfoPresentation};
                    // The sub-items must follow the column order set in InitColumns. Sorting
                    // compares the underlying DateTime values through the comparer, not these
                    // formatted strings, so the order is chronological.
                    item.SubItems.Add(badDCInfoPresentation.TransactionTime.ToString("dd.MM.yyyy HH:mm:ss"));
                    item.SubItems.Add(badDCInfoPresentation.AttemptTime.ToString("dd.MM.yyyy HH:mm:ss"));
                    item.SubItems.Add(badDCInfoPresentation.BadDCInfo.PackageInfoTypeMark.Text);
                    badDCInfoListView.Items.Add(item);
                }
            }
            finally
            {
                badDCInfoListView.EndUpdate();
            }
        }

        private void InitColumns()
        {
            badDCInfoListView.Columns.Clear();
            AddColumn("Название документа", 200, t => t.Title);
            AddColumn("Дата документа", 150, t => t.TransactionTime);
            AddColumn("Дата последней попытки получения", 150, t => t.AttemptTime);
            AddColumn("Тип отчетности", 100, t => t.BadDCInfo.PackageInfoTypeMark.Text);
        }

        private void AddColumn(string caption, int width, Func<BadDCInfoPresentation, IComparable> compareDelegate)
        {
            // The comparer is kept per column, so each column remembers its own sort direction.
            var column = new ColumnHeader {Text = caption, Width = width, Tag = new BadDCInfoComparer(compareDelegate)};
            badDCInfoListView.Columns.Add(column);
        }

        private void removeButton_Click(object sender, EventArgs e)
        {
            var badDCInfosSelection = GetBadDCsSelection();
            metricsSender.SubmitClickRemoveButtonInBadDCInfosFormEvent(Guid.NewGuid(), badDCInfosSelection.Length);
            badDCInfosController.Remove(badDCInfosSelection);
            // Reads the selection again after the controller call, so the buttons and texts
            // reflect whatever rows remain selected.
            UpdateSelection();
        }

        private void retryButton_Click(object sender, EventArgs e)
        {
            // The same id goes to both the metric and Retry, so the two can be matched; remove and
            // copy use an id that is passed nowhere else.
            var correlationId = Guid.NewGuid();
            var badDCInfosSelection = GetBadDCsSelection();
            metricsSender.SubmitClickRetryButtonInBadDCInfosFormEvent(correlationId, badDCInfosSelection.Length);
            badDCInfosController.Retry(correlationId, badDCInfosSelection);
        }

        private void badDCInfoListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateSelection();
        }

        private void copyButton_Click(object sender, EventArgs e)
        {
            var badDCInfosSelection = GetBadDCsSelection();
            metricsSender.SubmitClickCopyButtonInBadDCInfosFormEvent(Guid.NewGuid(), badDCInfosSelection.Length);
            Clipboard.SetDataObject(badDCInformationProvider.GetClipboardText(badDCInfosSelection));
        }

        private BadDCInfo[] GetBadDCsSelection()
        {
            var selectedTitles = badDCInfoListView.SelectedItems;
            // Returns an empty array when nothing is selected. The cast is valid because every row
            // added by UpdateListView carries a BadDCInfoPresentation in its Tag.
            var result = new BadDCInfo[selectedTitles.Count];
            for(var i = 0; i < result.Length; ++i)
                result[i] = ((BadDCInfoPresentation)selectedTitles[i].Tag).BadDCInfo;
            return result;
        }

        private void UpdateSelection()
        {
            var badDCInfoSelection = GetBadDCsSelection();
            // The buttons are enabled only with at least one selected row, but the provider is
            // still asked for texts when the array is empty.
            EnableOrDisableButtons(badDCInfoSelection.Length > 0);
            SetText(badDCInformationProvider.GetErrorText(badDCInfoSelection), badDCInformationProvider.GetHintText(badDCInfoSelection));
        }

        private void EnableOrDisableButtons(bool enable)
        {
            retryButton.Enabled = enable;
            removeButton.Enabled = enable;
            copyButton.Enabled = enable;
        }

        private void SetText([CanBeNull] string errorText, [CanBeNull] string hintText)
        {
            errorTextBox.Text = errorText;
            hintTextBox.Text = hintText;
        }

        private void badDCInfoListView_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+A selects every row. Each Selected change raises SelectedIndexChanged, so
            // UpdateSelection runs once per newly selected item.
            if(e.KeyCode != Keys.A || !e.Control)
                return;
            foreach(ListViewItem item in badDCInfoListView.Items)
                item.Selected = true;
        }

        private void badDCInfoListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            badDCInfoListView.BeginUpdate();
            try
            {
                Sort(e.Column);
            }
            finally
            {
                badDCInfoListView.EndUpdate();
            }
        }

        private void Sort(int columnIndex)
        {
            // Clicking the same column again flips only that column's comparer. For example,
            // clicking the document date sorts it ascending, a second click makes it descending.
            // If the user then clicks the title and returns to the date, the date sorts descending
            // again, because its comparer kept its last direction.
            sortDirectionPainter.ClearSortDirectionMark(currentSortColumn);
            var sortColumn = badDCInfoListView.Columns[columnIndex];
            var comparer = (BadDCInfoComparer)sortColumn.Tag;
            if(ReferenceEquals(currentSortColumn, sortColumn))
                comparer.Ascending = !comparer.Ascending;
            currentSortColumn = sortColumn;
            sortDirectionPainter.SetSortDirectionMark(sortColumn, comparer.Ascending);
            // Setting ListViewItemSorter and then calling Sort reorders the existing rows in
            // place.
            badDCInfoListView.ListViewItemSorter = comparer;
            badDCInfoListView.Sort();
        }

        private readonly BadDCInfosController badDCInfosController;
        private readonly IBadDCInfoPresentationFactory badDCInfoPresentationFactory;
        private readonly IBadDCInformationProvider badDCInformationProvider;
        private readonly IBadDCsMetricsSender metricsSender;
        private readonly ListViewSortDirectionMarksPainter sortDirectionPainter;

        private class BadDCInfoComparer : IComparer
        {
            public bool Ascending { get; set; } = true;

            public BadDCInfoComparer([NotNull] Func<BadDCInfoPresentation, IComparable> getComparableData)
            {
                this.getComparableData = getComparableData ?? throw new ArgumentNullException("getComparableData");
            }

            public int Compare(object x, object y)
            {
                // The sign of k flips the result for descending order. If CompareTo returns -1 and
                // Ascending is false, Compare returns 1.
                var k = Ascending ? 1 : -1;
                var presentationX = (BadDCInfoPresentation)((ListViewItem)x).Tag;
                var presentationY = (BadDCInfoPresentation)((ListViewItem)y).Tag;
                return k * getComparableData(presentationX).CompareTo(getComparableData(presentationY));
            }

            private readonly Func<BadDCInfoPresentation, IComparable> getComparableData;
        }
    }
}

/*
 * Search dialog view that renames the OK button and exposes the filter button's enabled state.
 * While the filter box has focus, Enter presses the filter button. Leaving the box makes Enter
 * confirm the dialog again.
 */
using System;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    internal class SearchContactsView : LetterContactsView, ISearchContactsView, ILetterContactsView
    {
        public SearchContactsView()
        {
            okButton.Text = "Добавить";
            filterTextBox.Leave += filterTextBox_Leave;
            filterTextBox.Enter += filterTextBox_Enter;
        }

        public bool FilterButtonEnabled
        {
            get { return filterButton.Enabled;}
            set { filterButton.Enabled = value;}
        }

        private void filterTextBox_Enter(object sender, EventArgs e)
        {
            AcceptButton = filterButton;
        }

        private void filterTextBox_Leave(object sender, EventArgs e)
        {
            AcceptButton = okButton;
        }

        DialogResult ILetterContactsView.ShowDialog()
        {
            return ShowDialog();
        }
    }
}

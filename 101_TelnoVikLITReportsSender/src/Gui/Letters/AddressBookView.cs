/*
 * Address book dialog built on LetterContactsView. It adds "add" and "delete" buttons, and the
 * Insert and Delete keys on the contact list do the same actions. It greys out contacts rejected
 * by IsContactActive and enables OK only for an active selection. Changes to the filter text are
 * passed on through FilterChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Core.Data.Subjects;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    internal class AddressBookView : LetterContactsView, IAddressBookView
    {
        public AddressBookView()
        {
            // The filter button starts disabled and is enabled only while the filter text is
            // non-empty.
            filterButton.Enabled = false;
            contactsListBox.KeyDown += ContactsListBoxKeyDown;
            filterTextBox.TextChanged += FilterTextBoxTextChanged;
            CreateAdditionalButton("Добавить в адресную книгу...", () => Insert());
            deleteButton = CreateAdditionalButton("Удалить", () => Delete());
            // The delete button's initial state follows the current selection; RefreshButtonState
            // keeps it up to date afterwards.
            deleteButton.Enabled = SelectedContacts.Count > 0;
        }

        public Func<LetterContact,bool> IsContactActive { get; set; }
        /// <summary>
        /// Delete and Insert start with empty handlers, so they can be raised without a subscriber
        /// check. FilterChanged has no default and is checked for null before it is raised.
        /// </summary>
        public event Action Delete = () => { };
        public event Action Insert = () => { };
        public event Action FilterChanged;

        protected override void RefreshButtonState()
        {
            // OK needs a selected item, and that item must pass IsActive.
            okButton.Enabled = contactsListBox.SelectedItem != null && IsActive((ContactHolder)contactsListBox.SelectedItem);
            deleteButton.Enabled = SelectedContacts.Count > 0;
        }

        protected override Brush GetBrushForHolder(ContactHolder holder)
        {
            return IsActive(holder) ? SystemBrushes.ControlText : SystemBrushes.GrayText;
        }

        /// <summary>
        /// The button is sized to its preferred width at the cancel button's height. Its tab index
        /// is 50 plus the number of controls already in the panel, so each new button comes after
        /// the previous one.
        /// </summary>
        private Button CreateAdditionalButton(string title, Action action)
        {
            var button = new Button {Text = title};
            button.Click += delegate { action(); };
            button.Size = button.GetPreferredSize(new Size(int.MaxValue, cancelButton.Height));
            button.TabIndex = 50 + tableLayoutPanelForAdditionalButtons.Controls.Count;
            tableLayoutPanelForAdditionalButtons.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the inherited ShowDialog.
        /// </summary>
        System.Windows.Forms.DialogResult ILetterContactsView.ShowDialog()
        {
            return ShowDialog();
        }

        private void FilterTextBoxTextChanged(object sender, EventArgs e)
        {
            filterButton.Enabled = !string.IsNullOrEmpty(FilterValue);
            if(FilterChanged != null)
                FilterChanged();
        }

        /// <summary>
        /// When no IsContactActive delegate is set, every contact counts as active.
        /// </summary>
        private bool IsActive(ContactHolder holder)
        {
            return IsContactActive == null || IsContactActive(holder.Contact);
        }

        private void ContactsListBoxKeyDown(object sender, KeyEventArgs e)
        {
            switch(e.KeyCode)
            {
            case Keys.Insert:
                Insert();
                break;
            case Keys.Delete:
                Delete();
                break;
            }
        }

        private readonly Button deleteButton;
    }
}

/*
 * A modal WinForms dialog that shows letter contacts in a sorted, owner-drawn list box and lets
 * the user filter them and pick one or several. Through ILetterContactsView, outside code fills
 * Contacts, reads SelectedContacts, sets captions and filter text, and handles FilterButtonClick;
 * the form itself only raises that event and repaints items when the filter text changes. Each
 * contact is wrapped in a ContactHolder whose equality follows the contact, so the last selection
 * can be found again after the list is replaced. The OK button is enabled only while an item is
 * selected, and double-click accepts only under that same condition.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.ReportsSender.Gui.CueTextBox;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    public class LetterContactsView : Form, ILetterContactsView
    {
        public string FilterButtonText
        {
            get { return filterButton.Text; }
            set
            {
                filterButton.Text = value;
                // The button may only grow after a text change, because RefreshFilterButtonWidth
                // never makes it narrower.
                RefreshFilterButtonWidth();
            }
        }

        public event Action FilterButtonClick;

        public LetterContactsView()
        {
            InitializeComponent();
        }

        public void Notify(string message)
        {
            // Clearing the items leaves nothing selected, so the refresh below disables the OK
            // button while the message is shown.
            contactsListBox.EmptyListMessage = message;
            contactsListBox.Items.Clear();
            RefreshButtonState();
        }

        public string DialogCaption { get { return Text; } set { Text = value; } }
        public string DecriptionCaption { get { return captionLabel.Text; } set { captionLabel.Text = value; } }
        public string Description { get { return viewDescriptionLabel.Text; } set { viewDescriptionLabel.Text = value; } }

        public IList<LetterContact> Contacts
        {
            // Returns a read-only snapshot in the order the list box holds the items, which is the
            // sorted display order because Sorted is set.
            get { return contactsListBox.Items.Cast<ContactHolder>().Select(presentation => presentation.Contact).ToList().AsReadOnly(); }
            set
            {
                contactsListBox.Items.Clear();
                // New holders are built for every contact; the restore below finds the old
                // selection through ContactHolder equality, not by reference.
                contactsListBox.Items.AddRange(value.Select(contact => new ContactHolder(contact)).ToArray());

                RestoreSelectedItem();
                RefreshButtonState();
            }
        }

        public IList<LetterContact> SelectedContacts
        {
            get
            {
                var list = new List<LetterContact>(contactsListBox.SelectedItems.Count);
                foreach(ContactHolder holder in contactsListBox.SelectedItems)
                    list.Add(holder.Contact);
                return list.AsReadOnly();
            }
            set
            {
                contactsListBox.SelectedItems.Clear();
                // Fresh holders are added to the selection; the list box matches them to existing
                // items by equality with the wrapped contact.
                Array.ForEach(value.Select(contact => new ContactHolder(contact)).ToArray(), holder => contactsListBox.SelectedItems.Add(holder));
            }
        }

        public string FilterValue
        {
            get { return filterTextBox.Text; }
            set { filterTextBox.Text = value; }
        }

        public string FilterHint
        {
            get { return filterTextBox.Cue; }
            set { filterTextBox.Cue = value; }
        }

        public bool MultiSelection
        {
            get { return contactsListBox.SelectionMode == SelectionMode.MultiExtended; }
            set { contactsListBox.SelectionMode = value ? SelectionMode.MultiExtended : SelectionMode.One; }
        }

        protected virtual void RefreshButtonState()
        {
            // OK follows the list selection, so it is re-evaluated after every change to the items
            // or the selection.
            okButton.Enabled = contactsListBox.SelectedItem != null;
        }

        /// <summary>
        /// An overridable hook for the text brush of items that are not selected; this base class
        /// uses the normal control text colour.
        /// </summary>
        protected virtual Brush GetBrushForHolder(ContactHolder holder)
        {
            return SystemBrushes.ControlText;
        }

        private void contactsListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            // Index is -1 when the list box paints with no items, so only the background and the
            // focus rectangle are drawn.
            if(e.Index >= 0)
            {
                ListBoxHelper.FixedDrawBackground(e.Graphics, e.BackColor, e.Bounds);
                var contactHolder = (ContactHolder)contactsListBox.Items[e.Index];
                var selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
                // Selected items always use the highlight text colour, and the back brush passed
                // with the filter text swaps to match.
                var brush = selected ? SystemBrushes.HighlightText : GetBrushForHolder(contactHolder);
                var backBrush = selected ? SystemBrushes.HighlightText : SystemBrushes.Highlight;
                e.Graphics.SmartDrawString(contactHolder.ToString(), e.Font, brush, e.Bounds, FilterValue, backBrush);
            }
            e.DrawFocusRectangle();
        }

        private void RefreshFilterButtonWidth()
        {
            // Takes the larger of the preferred and current widths: with a preferred width of 90
            // and a current width of 75 the button becomes 90, and later shorter text still leaves
            // it at 90.
            filterButton.Width = Math.Max(filterButton.GetPreferredSize(new Size(int.MaxValue, filterButton.Height)).Width, filterButton.Width);
        }

        private void RestoreSelectedItem()
        {
            // Stays null until something has been selected once.
            if(lastSelectedItem == null) return;
            if(contactsListBox.Items.Contains(lastSelectedItem))
                contactsListBox.SelectedItem = lastSelectedItem;
        }

        private void filterButton_Click(object sender, EventArgs e)
        {
            if(FilterButtonClick != null)
                FilterButtonClick();
        }

        private void contactsListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshButtonState();
            // Records the selection so that RestoreSelectedItem can reselect it after Contacts is
            // replaced; a cleared selection stores null.
            SaveSelectedOrganization();
        }

        private void SaveSelectedOrganization()
        {
            lastSelectedItem = (ContactHolder)contactsListBox.SelectedItem;
        }

        private void contactsListBox_DoubleClick(object sender, EventArgs e)
        {
            // check to see if a item is selected (disable button)
            if(okButton.Enabled)
                DialogResult = DialogResult.OK;
        }

        private void contactsListBox_MouseMove(object sender, MouseEventArgs e)
        {
            // A tooltip with the contact title is shown only when the item text measures at least
            // as wide as the client area. Otherwise the tooltip is set to empty.
            int index = contactsListBox.IndexFromPoint(e.Location);
            string toolTipText = string.Empty;
            if(index >= 0)
            {
                var organization = (ContactHolder)contactsListBox.Items[index];
                float itemWidth;
                using(var graphics = contactsListBox.CreateGraphics())
                    itemWidth = graphics.MeasureString(organization.ToString(), contactsListBox.Font).Width;
                if(itemWidth >= contactsListBox.ClientSize.Width)
                    toolTipText = organization.Contact.Title;
            }

            // The tooltip is reassigned only when its text differs, so moving within the same item
            // does not set it again on every mouse move.
            if(contactNameToolTip.GetToolTip(contactsListBox) != toolTipText)
                contactNameToolTip.SetToolTip(contactsListBox, toolTipText);
        }

        private void filterTextBox_TextChanged(object sender, EventArgs e)
        {
            // Repaints every item so that DrawItem runs again with the new FilterValue.
            contactsListBox.Refresh();
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            tableLayoutPanel1 = new TableLayoutPanel();
            captionLabel = new Label();
            viewDescriptionLabel = new Label();
            contactsListBox = new ListBoxExtended();
            tableLayoutPanel2 = new TableLayoutPanel();
            cancelButton = new Button();
            okButton = new Button();
            tableLayoutPanelForAdditionalButtons = new TableLayoutPanel();
            tableLayoutPanel3 = new TableLayoutPanel();
            filterButton = new Button();
            filterTextBox = new TextBoxWithCue();
            contactNameToolTip = new ToolTip(components);
            tableLayoutPanel1.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            tableLayoutPanel3.SuspendLayout();
            SuspendLayout();
            //
            // tableLayoutPanel1
            //
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(captionLabel, 0, 0);
            tableLayoutPanel1.Controls.Add(viewDescriptionLabel, 0, 1);
            tableLayoutPanel1.Controls.Add(contactsListBox, 0, 3);
            tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 4);
            tableLayoutPanel1.Controls.Add(tableLayoutPanel3, 0, 2);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(5, 5);
            tableLayoutPanel1.Margin = new Padding(0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 5;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.Size = new Size(510, 334);
            tableLayoutPanel1.TabIndex = 0;
            //
            // captionLabel
            //
            captionLabel.AutoSize = true;
            captionLabel.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 204);
            captionLabel.Location = new Point(3, 0);
            captionLabel.Name = "captionLabel";
            captionLabel.Size = new Size(51, 20);
            captionLabel.TabIndex = 0;
            captionLabel.Text = "label1";
            //
            // viewDescriptionLabel
            //
            viewDescriptionLabel.AutoSize = true;
            viewDescriptionLabel.Location = new Point(3, 20);
            viewDescriptionLabel.Name = "viewDescriptionLabel";
            viewDescriptionLabel.Size = new Size(35, 13);
            viewDescriptionLabel.TabIndex = 1;
            viewDescriptionLabel.Text = "label1";
            //
            // contactsListBox
            //
            contactsListBox.Dock = DockStyle.Fill;
            contactsListBox.DrawMode = DrawMode.OwnerDrawFixed;
            contactsListBox.EmptyListMessage = "";
            contactsListBox.FormattingEnabled = true;
            contactsListBox.HorizontalScrollbar = true;
            contactsListBox.Location = new Point(3, 64);
            contactsListBox.Name = "contactsListBox";
            contactsListBox.Size = new Size(504, 238);
            contactsListBox.Sorted = true;
            contactsListBox.TabIndex = 2;
            contactsListBox.DrawItem += contactsListBox_DrawItem;
            contactsListBox.SelectedIndexChanged += contactsListBox_SelectedIndexChanged;
            contactsListBox.DoubleClick += contactsListBox_DoubleClick;
            contactsListBox.MouseMove += contactsListBox_MouseMove;
            //
            // tableLayoutPanel2
            //
            tableLayoutPanel2.AutoSize = true;
            tableLayoutPanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel2.ColumnCount = 3;
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel2.Controls.Add(cancelButton, 2, 0);
            tableLayoutPanel2.Controls.Add(okButton, 1, 0);
            tableLayoutPanel2.Controls.Add(tableLayoutPanelForAdditionalButtons, 0, 0);
            tableLayoutPanel2.Dock = DockStyle.Fill;
            tableLayoutPanel2.Location = new Point(0, 305);
            tableLayoutPanel2.Margin = new Padding(0);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 1;
            tableLayoutPanel2.RowStyles.Add(new RowStyle());
            tableLayoutPanel2.Size = new Size(510, 29);
            tableLayoutPanel2.TabIndex = 3;
            //
            // cancelButton
            //
            cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(432, 3);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(75, 23);
            cancelButton.TabIndex = 100;
            cancelButton.Text = "Отмена";
            cancelButton.UseVisualStyleBackColor = true;
            //
            // okButton
            //
            okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            okButton.DialogResult = DialogResult.OK;
            okButton.Enabled = false;
            okButton.Location = new Point(351, 3);
            okButton.Name = "okButton";
            okButton.Size = new Size(75, 23);
            okButton.TabIndex = 99;
            okButton.Text = "Выбрать";
            okButton.UseVisualStyleBackColor = true;
            //
            // tableLayoutPanelForAdditionalButtons
            //
            tableLayoutPanelForAdditionalButtons.AutoSize = true;
            tableLayoutPanelForAdditionalButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanelForAdditionalButtons.ColumnCount = 1;
            tableLayoutPanelForAdditionalButtons.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanelForAdditionalButtons.Dock = DockStyle.Fill;
            tableLayoutPanelForAdditionalButtons.GrowStyle = TableLayoutPanelGrowStyle.AddColumns;
            tableLayoutPanelForAdditionalButtons.Location = new Point(0, 0);
            tableLayoutPanelForAdditionalButtons.Margin = new Padding(0);
            tableLayoutPanelForAdditionalButtons.Name = "tableLayoutPanelForAdditionalButtons";
            tableLayoutPanelForAdditionalButtons.RowCount = 1;
            tableLayoutPanelForAdditionalButtons.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanelForAdditionalButtons.Size = new Size(348, 29);
            tableLayoutPanelForAdditionalButtons.TabIndex = 2;
            //
            // tableLayoutPanel3
            //
            tableLayoutPanel3.AutoSize = true;
            tableLayoutPanel3.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel3.ColumnCount = 2;
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel3.Controls.Add(filterButton, 1, 0);
            tableLayoutPanel3.Controls.Add(filterTextBox, 0, 0);
            tableLayoutPanel3.Dock = DockStyle.Fill;
            tableLayoutPanel3.Location = new Point(0, 33);
            tableLayoutPanel3.Margin = new Padding(0);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            tableLayoutPanel3.RowCount = 1;
            tableLayoutPanel3.RowStyles.Add(new RowStyle());
            tableLayoutPanel3.Size = new Size(510, 28);
            tableLayoutPanel3.TabIndex = 4;
            //
            // filterButton
            //
            filterButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            filterButton.Location = new Point(432, 3);
            filterButton.Name = "filterButton";
            filterButton.Size = new Size(75, 22);
            filterButton.TabIndex = 0;
            filterButton.Text = "Найти";
            filterButton.UseVisualStyleBackColor = true;
            filterButton.Click += filterButton_Click;
            //
            // filterTextBox
            //
            filterTextBox.Cue = "";
            filterTextBox.Dock = DockStyle.Fill;
            filterTextBox.Location = new Point(3, 4);
            filterTextBox.Margin = new Padding(3, 4, 3, 3);
            filterTextBox.Name = "filterTextBox";
            filterTextBox.Size = new Size(423, 20);
            filterTextBox.TabIndex = 1;
            filterTextBox.TextChanged += filterTextBox_TextChanged;
            //
            // LetterContactsView
            //
            AcceptButton = okButton;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = cancelButton;
            ClientSize = new Size(520, 344);
            Controls.Add(tableLayoutPanel1);
            DoubleBuffered = true;
            MinimizeBox = false;
            MinimumSize = new Size(520, 344);
            Name = "LetterContactsView";
            Padding = new Padding(5);
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = "LetterContactsView";
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            tableLayoutPanel3.ResumeLayout(false);
            tableLayoutPanel3.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// Wraps a contact as a list box item: it orders by ContactId, tests equality through the
        /// contact's own Equals, and shows the contact's ToString.
        /// </summary>
        protected class ContactHolder : IComparable<ContactHolder>, IComparable, IEquatable<ContactHolder>
        {
            [NotNull]
            public LetterContact Contact
            {
                get { return contact; }
            }

            public ContactHolder([NotNull] LetterContact contact)
            {
                if(contact == null)
                    throw new ArgumentNullException("contact");
                this.contact = contact;
            }

            public int CompareTo(object obj)
            {
                // Any object that is not a ContactHolder is compared as null.
                return CompareTo(obj as ContactHolder);
            }

            public int CompareTo(ContactHolder other)
            {
                // A null argument returns -1, so this holder sorts before null.
                if(other == null)
                    return -1;
                // Ordering uses ContactId, while equality and hashing use the contact itself.
                return contact.ContactId.CompareTo(other.contact.ContactId);
            }

            public bool Equals(ContactHolder other)
            {
                if(ReferenceEquals(other, null))
                    return false;
                if(ReferenceEquals(this, other))
                    return true;
                return Equals(other.contact, contact);
            }

            public override string ToString()
            {
                return contact.ToString();
            }

            public override bool Equals(object obj)
            {
                if(obj == null)
                    return false;
                if(ReferenceEquals(this, obj))
                    return true;
                // The type check is exact, so an instance of a derived holder type never equals a
                // ContactHolder through this overload.
                if(obj.GetType() != typeof(ContactHolder))
                    return false;
                return Equals((ContactHolder)obj);
            }

            public override int GetHashCode()
            {
                return contact.GetHashCode();
            }

            public static bool operator ==(ContactHolder left, ContactHolder right)
            {
                // object.Equals handles null on either side before it calls the instance override,
                // so these operators do not recurse.
                return Equals(left, right);
            }

            public static bool operator !=(ContactHolder left, ContactHolder right)
            {
                return !Equals(left, right);
            }

            [NotNull] private readonly LetterContact contact;
        }

        /// <summary>
        /// The holder selected most recently, kept across replacements of the Contacts list.
        /// </summary>
        private ContactHolder lastSelectedItem;

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Label captionLabel;
        private Label viewDescriptionLabel;
        protected ListBoxExtended contactsListBox;
        private TableLayoutPanel tableLayoutPanel2;
        protected Button cancelButton;
        protected Button okButton;
        private TableLayoutPanel tableLayoutPanel3;
        protected Button filterButton;
        protected TextBoxWithCue filterTextBox;
        protected TableLayoutPanel tableLayoutPanelForAdditionalButtons;
        private ToolTip contactNameToolTip;

        #region IView Members

        /// <summary>
        /// An explicit interface implementation, so callers using the interface get the modal
        /// DialogResult from Form.ShowDialog.
        /// </summary>
        DialogResult ILetterContactsView.ShowDialog()
        {
            return ShowDialog();
        }

        #endregion
    }
}

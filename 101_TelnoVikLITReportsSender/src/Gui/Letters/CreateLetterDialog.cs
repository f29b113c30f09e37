using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter;
using TelnoVik.LIT.KELite.Core.Data.Subjects;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    /// <summary>
    /// The window a letter is written in: from which organization, to whom (the organization's pension fund office by
    /// default, or a contact of the address book), the insurer's registration number for a letter to the fund, the
    /// topic, the text and the attachments. OK writes it; Retry asks to edit the sender organization first.
    /// </summary>
    public class CreateLetterDialog : Form
    {
        private readonly IRecipientFinder recipientFinder;
        private readonly IAddressBookControllerFactory addressBookControllerFactory;
        private readonly List<IFileDocumentProxy> attachments = new List<IFileDocumentProxy>();
        private readonly ComboBox fromComboBox = new ComboBox {DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill};
        private readonly LinkLabel editFromLink = new LinkLabel {Text = "Изменить организацию", AutoSize = true};
        private readonly TextBox toTextBox = new TextBox {ReadOnly = true, Dock = DockStyle.Fill};
        private readonly Button toButton = new Button {Text = "Кому...", AutoSize = true};
        private readonly TextBox regNumberTextBox = new TextBox {Dock = DockStyle.Fill};
        private readonly TextBox topicTextBox = new TextBox {Dock = DockStyle.Fill};
        private readonly TextBox contentTextBox = new TextBox {Multiline = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, AcceptsReturn = true};
        private readonly ListBox attachmentsListBox = new ListBox {Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended};
        private readonly Button addAttachmentsButton = new Button {Text = "Добавить вложения...", AutoSize = true};
        private readonly Button removeAttachmentsButton = new Button {Text = "Удалить", AutoSize = true};
        private readonly CheckBox shouldBeSentCheckBox = new CheckBox {Text = "Отправить сразу", AutoSize = true, Checked = true};
        private readonly Button okButton = new Button {Text = "Создать", DialogResult = DialogResult.OK, AutoSize = true};
        private readonly Button cancelButton = new Button {Text = "Отмена", DialogResult = DialogResult.Cancel, AutoSize = true};
        private LetterContact to;

        public CreateLetterDialog([NotNull] IRecipientFinder recipientFinder, [NotNull] IAddressBookControllerFactory addressBookControllerFactory)
        {
            this.recipientFinder = recipientFinder ?? throw new ArgumentNullException(nameof(recipientFinder));
            this.addressBookControllerFactory = addressBookControllerFactory ?? throw new ArgumentNullException(nameof(addressBookControllerFactory));
            InitializeComponent();
            // Every time a new organization is chosen, including through the Organizations setter,
            // the recipient and the registration number are filled in again.
            fromComboBox.SelectedIndexChanged += (sender, args) => OnFromChanged();
            editFromLink.LinkClicked += (sender, args) =>
                {
                    // Retry closes the dialog without a letter. The caller edits the sender
                    // organization and may open the window again.
                    DialogResult = DialogResult.Retry;
                    Close();
                };
            toButton.Click += (sender, args) => ChooseRecipient();
            addAttachmentsButton.Click += (sender, args) => ChooseAttachments();
            removeAttachmentsButton.Click += (sender, args) => RemoveSelectedAttachments();
            topicTextBox.TextChanged += (sender, args) => UpdateOkButton();
        }

        /// <summary>The organizations the letter can be written from.</summary>
        public List<IOrganization> Organizations
        {
            // The combo box only ever holds OrganizationItem, so this cast does not fail.
            get => fromComboBox.Items.Cast<OrganizationItem>().Select(item => item.Organization).ToList();
            set
            {
                fromComboBox.Items.Clear();
                foreach (var organization in value ?? new List<IOrganization>())
                    fromComboBox.Items.Add(new OrganizationItem(organization));
                // With an empty list nothing is selected, From stays null and OK stays disabled.
                if (fromComboBox.Items.Count > 0)
                    fromComboBox.SelectedIndex = 0;
            }
        }

        public IOrganization From => (fromComboBox.SelectedItem as OrganizationItem)?.Organization;

        public bool FromEnabled
        {
            get => fromComboBox.Enabled;
            set => fromComboBox.Enabled = value;
        }

        public LetterContact To
        {
            get => to;
            set
            {
                to = value;
                toTextBox.Text = value?.ToString() ?? string.Empty;
                // Only a pension fund recipient takes a registration number. The text is kept
                // while the box is disabled, so RegNumber still returns it.
                regNumberTextBox.Enabled = value != null && LetterContactTypeDetector.DetectType(value.ContactId) == LetterContactType.Pfr;
                UpdateOkButton();
            }
        }

        public bool ToButtonEnabled
        {
            get => toButton.Enabled;
            set => toButton.Enabled = value;
        }

        /// <summary>The insurer's registration number a letter to the pension fund goes under.</summary>
        public string RegNumber
        {
            get => regNumberTextBox.Text.Trim();
            set => regNumberTextBox.Text = value ?? string.Empty;
        }

        public string Topic
        {
            get => topicTextBox.Text.Trim();
            set => topicTextBox.Text = value ?? string.Empty;
        }

        public string Content
        {
            get => contentTextBox.Text;
            set => contentTextBox.Text = value ?? string.Empty;
        }

        public bool ShouldBeSent => shouldBeSentCheckBox.Checked;

        /// <summary>
        /// A copy, so callers cannot change the attachments behind the list box.
        /// </summary>
        public IEnumerable<IFileDocumentProxy> GetAttachments() => attachments.ToArray();

        public void AddAttachments(IEnumerable<IFileDocumentProxy> newAttachments)
        {
            foreach (var attachment in newAttachments ?? new IFileDocumentProxy[0])
            {
                // attachments and the list box items are kept index for index.
                // RemoveSelectedAttachments relies on that.
                attachments.Add(attachment);
                attachmentsListBox.Items.Add(attachment.FileName);
            }
        }

        /// <summary>Chooses the organization among those of the window; the first one stays when it is not among them.</summary>
        public void SelectFromOrganization([CanBeNull] IOrganization organization)
        {
            if (organization == null)
                return;
            // Matched by Id, so an organization object from elsewhere selects this window's own
            // item.
            var item = fromComboBox.Items.Cast<OrganizationItem>().FirstOrDefault(candidate => candidate.Organization.Id == organization.Id);
            if (item != null)
                fromComboBox.SelectedItem = item;
        }

        /// <summary>A letter from another organization goes by default to that organization's pension fund office, under its first number.</summary>
        private void OnFromChanged()
        {
            var from = From;
            // While the recipient button is disabled the caller has fixed the recipient, so a new
            // sender leaves it and the number alone.
            if (from != null && ToButtonEnabled)
            {
                To = recipientFinder.Find(from);
                // A sender with no suitable pension fund office gets a null number, shown as an
                // empty box.
                RegNumber = from.FindSuitablePfrOrganization()?.RegNumbers.FirstOrDefault();
            }
            UpdateOkButton();
        }

        private void ChooseRecipient()
        {
            var from = From;
            if (from == null)
                return;
            var chosen = addressBookControllerFactory.Create(from).RequestContacts();
            // Only the first contact chosen is used. An empty choice keeps the current recipient.
            if (chosen.Count > 0)
                To = chosen[0];
        }

        private void ChooseAttachments()
        {
            using (var dialog = new OpenFileDialog {Multiselect = true, Title = "Вложения письма"})
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    AddAttachments(dialog.FileNames.Select(fileName => (IFileDocumentProxy)new FileDocumentProxy(fileName)));
        }

        private void RemoveSelectedAttachments()
        {
            // Removed from the highest index down so earlier removals do not shift the rest. With
            // 1 and 3 selected, removing 1 first would move 3 to 2.
            foreach (var index in attachmentsListBox.SelectedIndices.Cast<int>().OrderByDescending(index => index).ToList())
            {
                attachments.RemoveAt(index);
                attachmentsListBox.Items.RemoveAt(index);
            }
        }

        /// <summary>
        /// Topic is trimmed, so a topic of spaces keeps OK disabled. The content may be empty.
        /// </summary>
        private void UpdateOkButton() => okButton.Enabled = From != null && To != null && Topic.Length > 0;

        private void InitializeComponent()
        {
            Text = "Новое письмо";
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(640, 520);
            AcceptButton = okButton;
            CancelButton = cancelButton;

            var layout = new TableLayoutPanel {Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 7, Padding = new Padding(8)};
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            for (var row = 0; row < 7; row++)
                layout.RowStyles.Add(row == 4 || row == 5 ? new RowStyle(SizeType.Percent, row == 4 ? 70F : 30F) : new RowStyle(SizeType.AutoSize));

            layout.Controls.Add(new Label {Text = "От:", AutoSize = true, Anchor = AnchorStyles.Left}, 0, 0);
            layout.Controls.Add(fromComboBox, 1, 0);
            layout.Controls.Add(editFromLink, 2, 0);
            layout.Controls.Add(new Label {Text = "Кому:", AutoSize = true, Anchor = AnchorStyles.Left}, 0, 1);
            layout.Controls.Add(toTextBox, 1, 1);
            layout.Controls.Add(toButton, 2, 1);
            layout.Controls.Add(new Label {Text = "Рег. номер в ПФР:", AutoSize = true, Anchor = AnchorStyles.Left}, 0, 2);
            layout.Controls.Add(regNumberTextBox, 1, 2);
            layout.Controls.Add(new Label {Text = "Тема:", AutoSize = true, Anchor = AnchorStyles.Left}, 0, 3);
            layout.Controls.Add(topicTextBox, 1, 3);
            layout.SetColumnSpan(topicTextBox, 2);
            layout.Controls.Add(contentTextBox, 0, 4);
            layout.SetColumnSpan(contentTextBox, 3);
            layout.Controls.Add(attachmentsListBox, 0, 5);
            layout.SetColumnSpan(attachmentsListBox, 2);
            var attachmentButtons = new FlowLayoutPanel {FlowDirection = FlowDirection.TopDown, AutoSize = true};
            attachmentButtons.Controls.AddRange(new Control[] {addAttachmentsButton, removeAttachmentsButton});
            layout.Controls.Add(attachmentButtons, 2, 5);
            var buttons = new FlowLayoutPanel {FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, AutoSize = true};
            buttons.Controls.AddRange(new Control[] {cancelButton, okButton, shouldBeSentCheckBox});
            layout.Controls.Add(buttons, 0, 6);
            layout.SetColumnSpan(buttons, 3);
            Controls.Add(layout);
            UpdateOkButton();
        }

        private sealed class OrganizationItem
        {
            public OrganizationItem(IOrganization organization)
            {
                Organization = organization;
            }

            public IOrganization Organization { get; }

            /// <summary>
            /// The combo box shows an organization as this text: its title and INN-KPP in brackets.
            /// </summary>
            public override string ToString() => Organization.Title + " (" + Organization.GetInnKpp() + ")";
        }
    }
}

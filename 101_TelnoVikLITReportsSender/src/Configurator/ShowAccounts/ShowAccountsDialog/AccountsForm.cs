/*
 * A Windows Forms dialog that lists accounts on the left and shows the selected account's
 * organizations on the right, with a search box that filters organizations across every account at
 * once. The constructor wires child-control events to handlers that mostly forward to
 * ShowAccountsController, and organization edits first send a metrics event under a new Guid that
 * is also handed to the controller. The shared state is accountsDictionary, keyed by account Id,
 * which is filled by Init and read by SelectedAccount, filtering and the not-found panel. When a
 * search leaves no account with matching organizations, the layout collapses the list and account
 * area and expands the not-found panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Metrics.Organizations;
using TelnoVik.LIT.ReportsSender.Configurator.AddAccount;
using TelnoVik.LIT.KELite.Tools.GUIControls;

namespace TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts.ShowAccountsDialog
{
    public class AccountsForm : AccountsFormBase, IAccountsForm
    {
        public AccountsForm(
            ShowAccountsController showAccountsController,
            [NotNull] IOrganizationMetricsSender metricsSender)
        {
            // Painting in WM_PAINT only, into an off-screen buffer, reduces flicker while the
            // lists are rebuilt and rows resize.
            SetStyle(
                ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer,
                true);

            this.showAccountsController = showAccountsController;
            // Only the metrics sender is null-checked; a null controller would fail later, at the
            // first forwarded action.
            organizationMetricsSender = metricsSender ?? throw new ArgumentNullException(nameof(metricsSender));
            // The child controls exist only after InitializeComponent, so every subscription below
            // must come after it.
            InitializeComponent();
            selectedAccountAreaControl.ButtonAccountDisable.Click += ButtonAccountDisableOnClick;
            selectedAccountAreaControl.ButtonAddOrganization.Click += ButtonAddOrganizationOnClick;
            selectedAccountAreaControl.ButtonEditAccount.Click += ButtonEditAccountOnClick;
            selectedAccountAreaControl.ButtonEditOrganization.Click += ButtonEditOrganizationOnClick;
            selectedAccountAreaControl.OrganizationsListControl.OrganizationDoubleClicked += OrganizationDoubleClicked;
            selectedAccountAreaControl.ButtonRefresh.Click += ButtonRefreshOnClick;

            accountListArea.AddAccountClicked += AccountListAreaOnAddAccountClicked;

            searchTextBox.Search += SearchTextBox_Search;
            // This overrides the 0 that InitializeComponent assigns, because that call runs
            // earlier.
            searchTextBox.AutoSearchDelay = 1000;

            labelDescription.Text = labelDescriptionDefaultText;

            AccountListControl.SelectedItemChanged += AccountListOnSelectedItemChanged;
            AccountListControl.Select();
        }

        private void AccountListAreaOnAddAccountClicked(object sender, EventArgs eventArgs)
        {
            showAccountsController.AddAccount(this);
        }

        private void ButtonRefreshOnClick(object sender, EventArgs eventArgs)
        {
            // Nothing is refreshed without a selected account; the second argument is passed as
            // null.
            if (SelectedAccount != null)
                showAccountsController.RefreshAccount(SelectedAccount, null);
        }

        private void ButtonEditOrganizationOnClick(object sender, EventArgs eventArgs)
        {
            var org = selectedAccountAreaControl.SelectedOrganization;
            if (org != null)
            {
                // One Guid per click ties the metrics event to the edit call that follows.
                var eventId = Guid.NewGuid();
                // The metric goes first, and is skipped when the organization cannot be resolved,
                // but the edit still runs.
                SubmitChangeOrganizationEvent(org, eventId);
                showAccountsController.EditOrganization(org, eventId);
            }
        }

        private void OrganizationDoubleClicked(IOrganizationPresentation organizationPresentation)
        {
            var eventId = Guid.NewGuid();
            SubmitDoubleClickOrganizationEvent(organizationPresentation, eventId);
            showAccountsController.EditOrganization(organizationPresentation, eventId);
        }

        private void SubmitDoubleClickOrganizationEvent(IOrganizationPresentation organizationPresentation, Guid eventId)
        {
            var organization = FindOrganization(organizationPresentation);
            if (organization == null)
                return;

            organizationMetricsSender.SubmitDoubleClickOnOrgByUsersAndOrganizationWindowEvent(organization, eventId);
        }

        private void SubmitChangeOrganizationEvent(IOrganizationPresentation organizationPresentation, Guid eventId)
        {
            var organization = FindOrganization(organizationPresentation);
            if (organization == null)
                return;

            organizationMetricsSender.SubmitClickChangeOrgByUsersAndOrganizationWindowEvent(organization, eventId);
        }

        /// <summary>
        /// Returns null when the presentation has no Account; otherwise looks up OrgId in that
        /// account's FnsOrganizations.
        /// </summary>
        private IOrganization FindOrganization(IOrganizationPresentation organizationPresentation)
            => organizationPresentation.Account?.FnsOrganizations.Find(organizationPresentation.OrgId);

        private void ButtonEditAccountOnClick(object sender, EventArgs eventArgs)
        {
            if (SelectedAccount != null)
                showAccountsController.EditAccount(SelectedAccount);
        }

        private void ButtonAddOrganizationOnClick(object sender, EventArgs eventArgs)
        {
            // SelectedAccount may be null here and is passed on unchanged.
            AddOrganization(SelectedAccount);
        }

        private void AddOrganization(AccountPresentation account)
        {
            showAccountsController.AddOrganization(this, account);
        }

        private void ButtonAccountDisableOnClick(object sender, EventArgs eventArgs)
        {
            var account = SelectedAccount;
            if (account != null)
            {
                // Disabling changes list order, visibility and the enabled count, so the account
                // is persisted, the list re-sorted and re-filtered, and the not-found buttons
                // recalculated, in that order.
                account.Disabled = selectedAccountAreaControl.AccountDisabled;
                showAccountsController.RefreshAccountLocalSettings(account);
                AccountListControl.SortItemControls();
                UpdateAccountsVisibility();
                UpdateOrganizationsNotFoundControl();
            }
        }

        private void UpdateOrganizationsNotFoundControl()
        {
            // Example: three accounts with one enabled give CanAdd and CanRefresh true; two
            // enabled give CanAdd false, CanRefresh true; none enabled give both false.
            var enabledCount = accountsDictionary.Count(a => !a.Value.Disabled);
            notFoundControl.CanAdd = enabledCount == 1;
            notFoundControl.CanRefresh = enabledCount > 0;
        }

        public void Init(IList<AccountPresentation> accounts, AccountPresentation active)
        {
            // Replaces the whole dictionary; ToDictionary throws ArgumentException if two accounts
            // share an Id.
            accountsDictionary = accounts.ToDictionary(acc => acc.Id);
            // Search is reset before the list is filled, so InitAccountsList passes the cleared
            // search text to the account area.
            searchTextBox.ResetSearch();
            InitAccountsList(accounts, active);
            UpdateOrganizationsNotFoundControl();
        }

        public void RefreshAccount(AccountPresentation account)
        {
            AccountListControl.RefreshItem(account);
        }

        public void SelectOrganization(Guid orgId)
        {
            selectedAccountAreaControl.SelectOrganization(orgId);
        }

        private void InitAccountsList(IEnumerable<AccountPresentation> accounts, [CanBeNull] AccountPresentation active)
        {
            // Layout is suspended so clearing and re-adding every item triggers one layout pass at
            // ResumeLayout.
            AccountListControl.SuspendLayout();
            AccountListControl.Clear(false);
            AccountListControl.Add(accounts);
            // Only when an active account is given is the account area initialized here directly
            // before that item is selected; otherwise the first visible item is selected.
            if (active != null)
            {
                selectedAccountAreaControl.Init(active, searchTextBox.Text);
                AccountListControl.SelectItem(active.Id, true);
            }
            else
                AccountListControl.SelectFirstVisibleItem(true);
            AccountListControl.ResumeLayout();
        }

        private void AccountListOnSelectedItemChanged(object sender, EventArgs eventArgs)
        {
            // A change to no selection is ignored, so the area keeps showing the last account.
            if (!AccountListControl.SelectedItem.HasValue)
                return;

            selectedAccountAreaControl.Init(SelectedAccount, searchTextBox.Text);
        }

        private void SearchTextBox_Search(object sender, EventArgs eventArgs)
        {
            // Order matters: every account is filtered first, so the match check and the selected
            // account's OrganizationsFiltered below see the new results.
            var searchText = searchTextBox.Text;
            var hasFilter = !string.IsNullOrEmpty(searchText);

            FilterAccounts(searchText);

            if (hasFilter)
            {
                labelDescription.Text = "Результаты поиска";
                labelDescription.ForeColor = Color.FromArgb(0, 163, 225);
            }
            else
            {
                labelDescription.Text = labelDescriptionDefaultText;
                labelDescription.ForeColor = Color.Black;
            }

            // Any is false with no accounts as well, which also shows the not-found panel.
            var hasMatchOrganizations = accountsDictionary.Values.Any(account => account.OrganizationsFiltered.Count != 0);
            UpdateOrganizationsLayout(hasMatchOrganizations);

            if (SelectedAccount != null)
                selectedAccountAreaControl.Find(SelectedAccount.OrganizationsFiltered, searchText);
        }

        private void notFoundControl_UpdateClicked(object sender, EventArgs e)
        {
            showAccountsController.RefreshAllAccounts();
        }

        private void notFoundControl_AddClicked(object sender, EventArgs e)
        {
            // Without a selection the first enabled account in dictionary order is used; CanAdd is
            // true only when exactly one account is enabled.
            var account = SelectedAccount ?? GetFirstActiveAccount();
            AddOrganization(account);
        }

        private AccountPresentation GetFirstActiveAccount()
            => accountsDictionary.Values.First(a => !a.Disabled);

        private void UpdateOrganizationsLayout(bool hasMatchOrganizations)
        {
            // Row styles are found through each control's row, 2 for the account area and 3 for
            // the not-found panel.
            var accountRowStyle = layoutPanel.RowStyles[layoutPanel.GetRow(selectedAccountAreaControl)];
            var errorRowStyle = layoutPanel.RowStyles[layoutPanel.GetRow(notFoundControl)];

            layoutPanel.SuspendLayout();
            selectedAccountAreaControl.Visible = hasMatchOrganizations;
            accountListArea.Visible = hasMatchOrganizations;
            // One row takes 100 percent and the other collapses to 0 absolute; e.g.
            // hasMatchOrganizations false makes row 2 Absolute 0 and row 3 Percent 100, swapping
            // the panels.
            accountRowStyle.SizeType = hasMatchOrganizations ? SizeType.Percent : SizeType.Absolute;
            accountRowStyle.Height = hasMatchOrganizations ? 100f : 0f;

            notFoundControl.Visible = !hasMatchOrganizations;
            errorRowStyle.SizeType = !hasMatchOrganizations ? SizeType.Percent : SizeType.Absolute;
            errorRowStyle.Height = !hasMatchOrganizations ? 100f : 0f;
            layoutPanel.ResumeLayout();
        }

        private void FilterAccounts(string searchText)
        {
            var organizationsControl = selectedAccountAreaControl.OrganizationsListControl;
            // The predicate comes from the organizations list control, so the account list and the
            // right pane match organizations by the same rule.
            foreach (var account in accountsDictionary.Values)
                account.FilterOrganizations(org => organizationsControl.OrganizationIsMatchSearch(org, searchText));
            UpdateAccountsVisibility();
        }

        private void UpdateAccountsVisibility()
        {
            // With search text, account visibility follows each account's filtered organizations;
            // with none, the list filter is cleared.
            if (!string.IsNullOrEmpty(searchTextBox.Text))
                AccountListControl.UpdateAccounts(accountsDictionary);
            else
                AccountListControl.ResetFilter();
        }

        /// <summary>
        /// Null when nothing is selected or when the selected Id is not in accountsDictionary.
        /// </summary>
        [CanBeNull]
        private AccountPresentation SelectedAccount => AccountListControl.SelectedItem.HasValue
                                                           ? accountsDictionary.TryGetValue(AccountListControl.SelectedItem.Value, out var acc) ? acc : null
                                                           : null;

        private AccountListControl AccountListControl => accountListArea.AccountList;

        /// <summary>
        /// Designer components are disposed only on an explicit Dispose, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Two columns, 235 pixels fixed and the rest; rows of 30, 23, the rest and 0 pixels, so
        /// the not-found panel starts collapsed across both columns.
        /// </summary>
        private void InitializeComponent()
        {
            layoutPanel = new Gui.FlickerFreeControls.FlickerFreeTableLayoutPanel();
            searchTextBox = new SearchTextBox();
            this.labelDescription = new System.Windows.Forms.Label();
            selectedAccountAreaControl = new SelectedAccountAreaControl();
            accountListArea = new AccountListAreaControl();
            notFoundControl = new OrganizationsNotFoundControl();
            layoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // layoutPanel
            // 
            layoutPanel.BackColor = System.Drawing.SystemColors.Control;
            layoutPanel.ColumnCount = 2;
            layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 235F));
            layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            layoutPanel.Controls.Add(searchTextBox, 0, 0);
            layoutPanel.Controls.Add(labelDescription, 0, 1);
            layoutPanel.Controls.Add(selectedAccountAreaControl, 1, 2);
            layoutPanel.Controls.Add(accountListArea, 0, 2);
            layoutPanel.Controls.Add(notFoundControl, 0, 3);
            layoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            layoutPanel.Location = new System.Drawing.Point(0, 0);
            layoutPanel.Margin = new System.Windows.Forms.Padding(0);
            layoutPanel.Name = "layoutPanel";
            layoutPanel.Padding = new System.Windows.Forms.Padding(5);
            layoutPanel.RowCount = 3;
            layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 0F));
            layoutPanel.Size = new System.Drawing.Size(910, 502);
            layoutPanel.TabIndex = 1;
            // 
            // searchTextBox
            // 
            searchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            searchTextBox.AutoSearchDelay = 0;
            searchTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            layoutPanel.SetColumnSpan(searchTextBox, 2);
            searchTextBox.ErrorColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            searchTextBox.Location = new System.Drawing.Point(8, 8);
            searchTextBox.Name = "searchTextBox";
            searchTextBox.Size = new System.Drawing.Size(894, 20);
            searchTextBox.TabIndex = 0;
            searchTextBox.WatermarkColor = System.Drawing.SystemColors.GrayText;
            searchTextBox.WatermarkText = "Введите название, ИНН-КПП или другие реквизиты организации";
            // 
            // labelDescription
            // 
            this.labelDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDescription.AutoSize = true;
            layoutPanel.SetColumnSpan(this.labelDescription, 2);
            this.labelDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelDescription.Location = new System.Drawing.Point(5, 35);
            this.labelDescription.Margin = new System.Windows.Forms.Padding(0);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.labelDescription.Size = new System.Drawing.Size(900, 18);
            this.labelDescription.TabIndex = 1;
            this.labelDescription.Text = labelDescriptionDefaultText;
            // 
            // selectedAccountAreaControl
            // 
            selectedAccountAreaControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            selectedAccountAreaControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            selectedAccountAreaControl.Location = new System.Drawing.Point(240, 61);
            selectedAccountAreaControl.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            selectedAccountAreaControl.Name = "selectedAccountAreaControl";
            selectedAccountAreaControl.Size = new System.Drawing.Size(662, 433);
            selectedAccountAreaControl.TabIndex = 2;
            // 
            // accountListArea
            // 
            accountListArea.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            accountListArea.Location = new System.Drawing.Point(5, 61);
            accountListArea.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            accountListArea.Name = "accountListArea";
            accountListArea.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            accountListArea.Size = new System.Drawing.Size(235, 433);
            accountListArea.TabIndex = 1;
            // 
            // notFoundControl
            // 
            notFoundControl.CanAdd = true;
            notFoundControl.CanRefresh = true;
            layoutPanel.SetColumnSpan(notFoundControl, 2);
            notFoundControl.Dock = System.Windows.Forms.DockStyle.Fill;
            notFoundControl.Location = new System.Drawing.Point(5, 497);
            notFoundControl.Margin = new System.Windows.Forms.Padding(0);
            notFoundControl.Name = "notFoundControl";
            notFoundControl.Size = new System.Drawing.Size(900, 1);
            notFoundControl.TabIndex = 4;
            notFoundControl.UpdateClicked += notFoundControl_UpdateClicked;
            notFoundControl.AddClicked += notFoundControl_AddClicked;
            // 
            // AccountsForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(910, 502);
            Controls.Add(layoutPanel);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(784, 540);
            Name = "AccountsForm";
            ShowIcon = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Пользователи и организации";
            layoutPanel.ResumeLayout(false);
            layoutPanel.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// Starts empty so handlers that run before Init see no accounts instead of null.
        /// </summary>
        private Dictionary<Guid, AccountPresentation> accountsDictionary = new Dictionary<Guid, AccountPresentation>();

        private readonly ShowAccountsController showAccountsController;
        private readonly IOrganizationMetricsSender organizationMetricsSender;

        /// <summary>
        /// Shared by the constructor, InitializeComponent and the search handler, which restores it
        /// when the search is cleared.
        /// </summary>
        private const string labelDescriptionDefaultText = "Список доступных пользователей и организаций";

        private IContainer                                            components;
        private Gui.FlickerFreeControls.FlickerFreeTableLayoutPanel layoutPanel;
        private SearchTextBox               searchTextBox;
        private System.Windows.Forms.Label    labelDescription;
        private SelectedAccountAreaControl  selectedAccountAreaControl;
        private AccountListAreaControl      accountListArea;
        private OrganizationsNotFoundControl notFoundControl;

        /// <summary>
        /// The IForm members are implemented explicitly and forward to the matching Form members.
        /// </summary>
        event CancelEventHandler IForm.Closing
        {
            add => Closing += value;
            remove => Closing -= value;
        }

        void IForm.Activate()
        {
            Activate();
        }

        void IForm.Close()
        {
            Close();
        }

        DialogResult IForm.ShowDialog(IWin32Window parent)
        {
            return ShowDialog(parent);
        }

        bool IForm.Visible => Visible;

        /// <summary>
        /// Escape closes the dialog; returning true marks the key as handled so it goes no further.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                Close();
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        AccountCommandResult IWithCommandForm<AccountCommandResult>.CommandResult { get; set; }

        /// <summary>
        /// Clears the search when the base class runs its result hook, so the filter is gone
        /// afterwards.
        /// </summary>
        protected override void OnSetResult()
        {
            searchTextBox.ResetSearch();
        }
    }

    /// <summary>
    /// A non-generic base that fixes WithCommandForm to AccountsResult for AccountsForm.
    /// </summary>
    public class AccountsFormBase : WithCommandForm<AccountsResult>
    {
    }
}

/*
 * Shows one account: signer name, a pluralized organization count, the organization list and the
 * account's buttons. Buttons without handlers here are exposed through accessors for the owner to
 * wire. Init must run first to fill the area; Find can then refill it with a new filtered list and
 * search text. The disable button toggles AccountDisabled and enables or greys the whole area. A
 * size change of the layout recomputes the header so the signer name cannot push the buttons out.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Configurator.Images;

namespace TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts.ShowAccountsDialog
{
    [SuppressMessage("ReSharper", "LocalizableElement")]
    public partial class SelectedAccountAreaControl : UserControl
    {
        public SelectedAccountAreaControl()
        {
            InitializeComponent();

            // Editing needs a selected organization; the handler below re-enables it whenever the
            // list reports a non-null selection.
            buttonEditOrg.Enabled = false;

            // ReSharper disable once RedundantNameQualifier
            // ReSharper disable once JoinDeclarationAndInitializer
            Action<IOrganizationPresentation> orgSelected;
            orgSelected = org => buttonEditOrg.Enabled = (org != null);

            organizationsListControl.OrganizationSelected += orgSelected;

            tableLayoutPanel1.SizeChanged += (o, args) => UpdateHeaderControls();

            InitImages();
        }

        // ReSharper disable MemberHidesStaticFromOuterClass
        public void Init(AccountPresentation account, string searchText)
        {
            // ReSharper restore MemberHidesStaticFromOuterClass

            bool isSimpleOrgs = account.Organizations.All(organization => organization.PfrInfo == null);


            // Column layout is decided from all organizations, not the filtered ones, so searching
            // does not change columns. An empty list counts as simple.
            organizationsListControl.UpdateColumnsSettings(isSimpleOrgs);
            labelSignerName.Text = account.CertificateOwner;
            Find(account.OrganizationsFiltered, searchText);

            // Also sets AccountDisabled, keeping the toggle button in step with the account's
            // stored state.
            SetControlsState(!account.Disabled);

            UpdateHeaderControls();
        }

        public void Find(System.Collections.Generic.List<IOrganizationPresentation> foundOrgs, string searchText)
        {
            // The list is filled before highlighting, so the highlight applies to the new rows.
            organizationsListControl.Init(foundOrgs);
            organizationsListControl.HighlightSearch(searchText);

            UpdateCountLabel(foundOrgs.Count, searchText);
        }

        public void SelectOrganization(Guid orgId)
        {
            organizationsListControl.SelectOrganization(orgId);
        }

        #region Accessors

        public Button ButtonAccountDisable
        {
            get { return buttonAccountDisable; }
        }

        public Button ButtonEditAccount
        {
            get { return buttonEditAccount; }
        }

        public Button ButtonAddOrganization
        {
            get { return buttonAddOrg; }
        }

        public Button ButtonEditOrganization
        {
            get { return buttonEditOrg; }
        }

        public Button ButtonRefresh
        {
            get { return buttonRefresh; }
        }

        public OrganizationsListControl OrganizationsListControl
        {
            get { return organizationsListControl; }
        }

        public IOrganizationPresentation SelectedOrganization
        {
            get { return organizationsListControl.SelectedOrganization; }
        }

        /// <summary>
        /// True while the area is greyed out. Changed only by SetControlsState.
        /// </summary>
        public bool AccountDisabled { get; private set; }

        #endregion
        #region Utilities

        private void InitImages()
        {
            buttonAddOrg.Image = ConfiguratorImages.AddImage;
            buttonEditOrg.Image = ConfiguratorImages.EditImage;
            buttonRefresh.Image = ConfiguratorImages.UpdateImage;
        }

        /// <summary>
        /// Column 0 holds the signer name and first tries to fit its text. If that leaves the
        /// stretching last column with negative width, column 0 is fixed to what the two button
        /// columns leave. With width 491 and button columns of 110 and 88, that is 491 - 110 - 88 =
        /// 293, and AutoEllipsis trims the name. Resetting to AutoSize each call lets the name grow
        /// back when widened.
        /// </summary>
        private void UpdateHeaderControls()
        {
            tableLayoutPanel1.ColumnStyles[0].SizeType = SizeType.AutoSize;

            var columnWidths = tableLayoutPanel1.GetColumnWidths();
            if (columnWidths.Last() < 0)
            {
                tableLayoutPanel1.ColumnStyles[0].SizeType = SizeType.Absolute;
                tableLayoutPanel1.ColumnStyles[0].Width = tableLayoutPanel1.Width - columnWidths[1] - columnWidths[2];
            }
        }

        private void UpdateCountLabel(int count, string searchText)
        {
            // The suffix for "организац" is chosen by GetWordSuffix from count among the three
            // given forms. With search text, a separately suffixed "Найден" is prefixed.
            var countString = string.Format("{0} организац{1}", count, TextHelper.GetWordSuffix(count, "ия", "ии", "ий"));
            labelOgrsCount.Text = string.IsNullOrEmpty(searchText) ? countString : ("Найден" + TextHelper.GetWordSuffix(count, "а", "о", "о") + " " + countString);
        }

        #endregion

        #region Events

        private void buttonAccountDisable_Click(object sender, EventArgs e)
        {
            // Passing the current disabled flag as the new enabled state flips it: a disabled area
            // becomes enabled and vice versa.
            SetControlsState(AccountDisabled);
        }

        private void SetControlsState(bool enabled)
        {
            AccountDisabled = !enabled;
            buttonEditAccount.Enabled = labelOgrsCount.Enabled = panelOrgsButtons.Enabled = organizationsListControl.Enabled = enabled;
            buttonAccountDisable.Text = enabled ? "Отключить" : "Включить";
            // The separator colour also shows the state.
            labelSeparator.BackColor = enabled ? Color.Gray : SystemColors.GrayText;
        }

        #endregion
    }
}

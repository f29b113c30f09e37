using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting;
using TelnoVik.LIT.ReportsSender.Settings.ViewSettings;

namespace TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts.ShowAccountsDialog
{
    /// <summary>
    /// The organizations of the selected account: name and INN-KPP, the pension and social insurance registration
    /// numbers when the account has such organizations, OKPO; the words searched for are marked in the cells.
    /// </summary>
    public class OrganizationsListControl : UserControl
    {
        public OrganizationsListControl()
        {
            listView = new OrganizationsListView {Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false};
            listView.ColumnsProvider = columnsProvider;
            listView.ShowColumnSettingsMenuItem(false);
            listView.RebuildColumns(CreateColumnsSettings(true), true);
            drawer = new ListViewCustomDrawer<IOrganizationPresentation>(listView);
            listView.RetrieveVirtualItem += (sender, args) => args.Item = CreateItem(listView.ItemsModel[args.ItemIndex]);
            listView.SelectionChanged += (sender, args) => OrganizationSelected(SelectedOrganization);
            listView.DoubleClick += (sender, args) =>
                {
                    var organization = SelectedOrganization;
                    if (organization != null)
                        OrganizationDoubleClicked(organization);
                };
            Controls.Add(listView);
        }

        public event Action<IOrganizationPresentation> OrganizationSelected = organization => { };
        public event Action<IOrganizationPresentation> OrganizationDoubleClicked = organization => { };

        [CanBeNull]
        public IOrganizationPresentation SelectedOrganization =>
            listView.SelectedIndices.Count == 0 ? null : listView.ItemsModel[listView.SelectedIndices[0]];

        public void Init([NotNull] IList<IOrganizationPresentation> organizations)
        {
            listView.SetItems(organizations);
        }

        /// <summary>Only the name, INN-KPP and OKPO columns when no organization has pension fund data.</summary>
        public void UpdateColumnsSettings(bool isSimpleOrgs)
        {
            listView.RebuildColumns(CreateColumnsSettings(isSimpleOrgs), false);
        }

        public void HighlightSearch([CanBeNull] string searchText)
        {
            drawer.SearchHighlightStrings = SearchWords(searchText);
            listView.Invalidate();
        }

        public void SelectOrganization(Guid orgInternalId)
        {
            listView.Select(new[] {orgInternalId});
        }

        /// <summary>Whether every word searched for is in one of the organization's columns (any organization for no words).</summary>
        public bool OrganizationIsMatchSearch([NotNull] IOrganizationPresentation organization, [CanBeNull] string searchText)
        {
            var words = SearchWords(searchText);
            if (words == null)
                return true;
            var texts = columnsProvider.Columns.Values.Select(column => new {Text = column.GetText(organization) ?? string.Empty, Finder = new ColumnTextFinder<IOrganizationPresentation>(column)}).ToList();
            return words.All(word => texts.Any(text => text.Finder.FindMatchingStrings(text.Text, new[] {word}).Contains(word)));
        }

        private ListViewItem CreateItem(IOrganizationPresentation organization)
        {
            // The list has no image column: the first column is a data column too.
            var texts = listView.Columns.Cast<ColumnHeader>()
                                .Select(header => header.Tag is string name && columnsProvider.Columns.TryGetValue(name, out var column) ? column.GetText(organization) : string.Empty);
            return new ListViewItem(texts.ToArray()) {Tag = organization};
        }

        private static ColumnsSettingsList CreateColumnsSettings(bool isSimpleOrgs)
        {
            return new ColumnsSettingsList("organizations", new[]
                {
                    ColumnSettings.CreateVisibleWithAscendingSortOrder(OrgColumn.ColumnTitle, 220),
                    ColumnSettings.CreateVisible(OrgColumn.ColumnInnKpp, 150),
                    isSimpleOrgs ? ColumnSettings.CreateInvisible(OrgColumn.ColumnPfr, 120) : ColumnSettings.CreateVisible(OrgColumn.ColumnPfr, 120),
                    isSimpleOrgs ? ColumnSettings.CreateInvisible(OrgColumn.ColumnFss, 120) : ColumnSettings.CreateVisible(OrgColumn.ColumnFss, 120),
                    ColumnSettings.CreateVisible(OrgColumn.ColumnOkpo, 100)
                });
        }

        [CanBeNull]
        private static string[] SearchWords([CanBeNull] string searchText)
        {
            var words = (searchText ?? string.Empty).Split(new[] {' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
            return words.Length == 0 ? null : words;
        }

        private readonly OrgsColumnsProvider columnsProvider = new OrgsColumnsProvider();
        private readonly OrganizationsListView listView;
        private readonly ListViewCustomDrawer<IOrganizationPresentation> drawer;
    }
}

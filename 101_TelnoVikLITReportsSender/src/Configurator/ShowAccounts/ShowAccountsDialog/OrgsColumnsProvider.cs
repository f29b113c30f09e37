/*
 * Defines the five organization columns for a sortable list view and the column type behind them.
 * OrgsColumnsProvider builds a name-keyed dictionary of OrgColumn instances. Each OrgColumn turns
 * an organization into cell text, a cell colour and a comparer, all driven by one text delegate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting;
using TelnoVik.LIT.ReportsSender.Presentation;
using TelnoVik.LIT.ReportsSender.Settings.ViewSettings;

using TextFindStrategy = TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting.TextFindStrategy;

namespace TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts.ShowAccountsDialog
{
    public class OrgsColumnsProvider : IColumnsProvider<IOrganizationPresentation>
    {
        public OrgsColumnsProvider()
        {
            // Keys repeat each column's own name. A duplicate key here would make Dictionary throw
            // ArgumentException when the provider is constructed.
            Columns =
                new Dictionary<string, IColumn<IOrganizationPresentation>> {
                                    {"title", new OrgColumn("title", "Организация", org => org.Title)},
                                    {"inn-kpp", new OrgColumn("inn-kpp", "ИНН-КПП", org => org.GetInnKpp().ToShortString())},
                                    {"pfr", new OrgColumn("pfr", "Рег. номер ПФР", org => org.PfrRegNumbers)},
                                    {"fss", new OrgColumn("fss", "Рег. номер ФСС", org => org.FssRegNumber)},
                                    {"okpo", new OrgColumn("okpo", "ОКПО", org => org.Okpo)},
                                };
        }

        public Dictionary<string, IColumn<IOrganizationPresentation>> Columns { get; private set; }

        public IEnumerable<ColumnSettings> ColumnsDefault { get; private set; }
    }

    public class OrgColumn : IColumn<IOrganizationPresentation>
    {
        /// <summary>
        /// These constants equal the keys used by the provider. GetColor compares Name against
        /// ColumnPfr, so renaming the "pfr" key alone would stop PFR colouring.
        /// </summary>
        public const string ColumnTitle = "title";
        public const string ColumnInnKpp = "inn-kpp";
        public const string ColumnPfr = "pfr";
        public const string ColumnFss = "fss";
        public const string ColumnOkpo = "okpo";

        private readonly DefaultComparer<IOrganizationPresentation> defaultComparer;
        private readonly Func<IOrganizationPresentation, string> getTextFromOrg;

        public OrgColumn(string name, string caption, [NotNull] Func<IOrganizationPresentation, string> getTextFromOrg)
        {
            this.getTextFromOrg = getTextFromOrg;
            Name = name;
            Caption = caption;
            // Every column gets the Contains find strategy. No constructor argument changes it.
            FindStrategy = TextFindStrategy.Contains;
            // The comparer reuses the same text delegate, so sorting follows exactly the displayed
            // text.
            defaultComparer = new DefaultComparer<IOrganizationPresentation>(org => getTextFromOrg(org));
        }

        public string Name { get; private set; }

        public string Caption { get; private set; }

        public TextFindStrategy FindStrategy { get; private set; }

        public string GetText(IOrganizationPresentation org)
        {
            return getTextFromOrg(org);
        }

        public Color GetColor(IOrganizationPresentation org)
        {
            // Only the PFR column is coloured, from the organization's PFR info. A null
            // organization or any other column yields Color.Empty.
            if (org != null &&
                ColumnPfr.Equals(Name))
                return org.PfrInfoRepresentation.RegNumberColor;
            return Color.Empty;
        }

        /// <summary>
        /// This returns the one comparer built in the constructor, the same instance whether
        /// isAscending is true or false.
        /// </summary>
        public IComparer<IOrganizationPresentation> CreateComparer(bool isAscending)
        {
            return defaultComparer;
        }
    }
}

/*
 * A virtual list view of organization presentations, keyed by each organization's internal Guid,
 * so rows are identified by that id rather than by position.
 */
using System;

using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting;
using TelnoVik.LIT.ReportsSender.Presentation;

using TextFindStrategy = TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting.TextFindStrategy;

namespace TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts.ShowAccountsDialog
{
    public class OrganizationsListView : ListViewExtendedVirtual<Guid, IOrganizationPresentation>
    {
        /// <summary>
        /// The base receives a key selector; OrgInternalId should be unique per organization for
        /// keyed lookups.
        /// </summary>
        public OrganizationsListView()
            : base(org => org.OrgInternalId)
        {
        }
    }
}

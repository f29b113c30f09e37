/*
 * Checks `PfrRegNumberFilter` for an organization chosen in it that has no pension-fund
 * counterpart. An account is given one head organization, the organization is selected in the
 * filter's selection control, and the negated requisites operator must give `DbExpression.True`.
 */
using System;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.ReportsSender.Gui.OrganizationComboBox;
using TelnoVik.LIT.ReportsSender.Views.Search.PfrReport;
using Xunit;

namespace Tests.ReportsSender
{
    /// <summary>The search page's filters, on the conditions they give for the choices made in them.</summary>
    public class SearchFiltersTests
    {
        public SearchFiltersTests()
        {
            TestDisplay.Ensure();
        }

        [Fact]
        public void PfrRegNumberFilterNegatedOnAnOrganizationWithNoPensionCounterpartLetsEveryReportPass()
        {
            var account = new Account {Title = "Бухгалтер", Login = "buh", AbonentId = Guid.NewGuid(), UserId = Guid.NewGuid()};
            var organization = new Organization {OrganizationId = Guid.NewGuid(), Inn = "7701234567", Kpp = "770101001", Title = "ООО Ромашка", IsHead = true};
            // The organization's requisites are set, but nothing of a pension-fund registration
            // is.
            account.AddOrganization(organization);
            using (var filter = new PfrRegNumberFilter())
            {
                filter.SetAccounts(new[] {account});
                // `Controls` holds direct children only, and `Single` needs exactly one selection
                // control there.
                filter.Controls.OfType<OrganizationSelectionControl>().Single().SelectOrganization(organization);

                // With nothing to compare against, the negated condition reduces to `True` and
                // filters out no report.
                Assert.Equal(DbExpression.True, filter.GetDbExpression(SqlOperator.OrgRequisitesNotEquals));
            }
        }
    }
}

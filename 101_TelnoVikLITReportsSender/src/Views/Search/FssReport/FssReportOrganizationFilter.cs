/*
 * Organization filter for FSS reports: the combo box shows INN-KPP and searches by title, INN-KPP
 * or FSS registration numbers, and GetDbExpression turns the chosen organization into a condition
 * on the organization id.
 */
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Service.Manager.Fss;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.ReportsSender.Gui;
using OrganizationComboBox = TelnoVik.LIT.ReportsSender.Gui.OrganizationComboBox;

namespace TelnoVik.LIT.ReportsSender.Views.Search.FssReport
{
    public class FssReportOrganizationFilter : OrganizationFilter
    {
        public FssReportOrganizationFilter()
            : base(OrganizationComboBox.OrganizationInfoMode.InnKpp,
                OrganizationComboBox.OrganizationSearchMode.Title | OrganizationComboBox.OrganizationSearchMode.InnKpp | OrganizationComboBox.OrganizationSearchMode.FssRegNumbers,
                "Введите ИНН-КПП, название или рег.номер",
                GetDbExpression)
        {
        }

        private static DbExpression GetDbExpression(SqlOperator sqlOperator, IOrganization organization)
        {
            // With no organization chosen the result is False whatever the operator, so even a
            // negated filter then matches nothing.
            if(organization == null)
                return DbExpression.False;
            // NotLike and NotEqual both become an id inequality; every other operator becomes an
            // id equality.
            return (sqlOperator != SqlOperator.NotLike && sqlOperator != SqlOperator.NotEqual) 
                ? DbExpression.FieldExpression(FssManager.OrganizationDbIdField, SqlOperator.Equal, organization.Id)
                : DbExpression.FieldExpression(FssManager.OrganizationDbIdField, SqlOperator.NotEqual, organization.Id);
        }
    }
}

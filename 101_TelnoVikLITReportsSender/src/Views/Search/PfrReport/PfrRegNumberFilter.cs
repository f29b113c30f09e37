/*
 * Organization filter for pension fund reports: the combo box shows the PFR registration number
 * and searches by title, INN-KPP or PFR registration numbers, and GetDbExpression turns the chosen
 * organization into a condition on the circulation's registration number.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.ReportsSender.Gui;
using OrganizationComboBox = TelnoVik.LIT.ReportsSender.Gui.OrganizationComboBox;

namespace TelnoVik.LIT.ReportsSender.Views.Search.PfrReport
{
    public class PfrRegNumberFilter : OrganizationFilter
    {
        public PfrRegNumberFilter()
            : base(OrganizationComboBox.OrganizationInfoMode.PfrRegNumber,
                OrganizationComboBox.OrganizationSearchMode.Title | OrganizationComboBox.OrganizationSearchMode.InnKpp | OrganizationComboBox.OrganizationSearchMode.PfrRegNumbers,
                "Введите рег.номер или название",
                GetDbExpression)
        {
        }

        private static DbExpression GetDbExpression(SqlOperator sqlOperator, IOrganization organizaton)
        {
            IPFROrganization pfrOrganization = organizaton.FindSuitablePfrOrganization();
            // No pension counterpart means nothing can match, so the filter yields an always-false
            // condition (always-true when negated) instead of failing.
            if (pfrOrganization == null)
                return (sqlOperator != SqlOperator.NotLike && sqlOperator != SqlOperator.NotEqual)
                           ? DbExpression.False
                           : DbExpression.True;
            // An organization may hold several registration numbers, so the match is a set test:
            // with numbers A and B, Equal or Like gives IN (A, B), while NotEqual or NotLike gives
            // NOT IN (A, B).
            return (sqlOperator != SqlOperator.NotLike && sqlOperator != SqlOperator.NotEqual)
                       ? DbExpression.InExpression(PFRReportDC.PfrRegistrationNumberField, pfrOrganization.RegNumbers)
                       : DbExpression.NotInExpression(PFRReportDC.PfrRegistrationNumberField, pfrOrganization.RegNumbers);
        }
    }
}

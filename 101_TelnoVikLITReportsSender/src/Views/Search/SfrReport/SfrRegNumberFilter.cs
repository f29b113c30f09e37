/*
 * Builds a database condition on the SFR report's PFR registration number field from the
 * organization picked in an organization combo box. The constructor hands the base class the
 * display mode, the allowed search modes (title, INN/KPP, registration numbers), the prompt text
 * and the static expression builder. The builder turns the chosen organization into a membership
 * test over all of its registration numbers.
 */
using OrganizationComboBox = TelnoVik.LIT.ReportsSender.Gui.OrganizationComboBox;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.SfrReport;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.ReportsSender.Views.Search.SfrReport
{
    public class SfrRegNumberFilter : OrganizationFilter
    {
        public SfrRegNumberFilter()
            : base(
            OrganizationComboBox.OrganizationInfoMode.PfrRegNumber,
                OrganizationComboBox.OrganizationSearchMode.Title | OrganizationComboBox.OrganizationSearchMode.InnKpp | OrganizationComboBox.OrganizationSearchMode.PfrRegNumbers,
                "Введите рег.номер или название",
                GetDbExpression)
        {
        }

        private static DbExpression GetDbExpression(SqlOperator sqlOperator, IOrganization organizaton)
        {
            var pfrOrg = organizaton.FindSuitablePfrOrganization();
            if (pfrOrg == null)
            {
                // With no matching PFR organization the result is False, so no document passes,
                // whichever operator is requested.
                return DbExpression.False;
            }
            // NotLike and NonInset both become NOT IN over every registration number of the
            // organization; every other operator becomes IN.
            return 
                    sqlOperator != SqlOperator.NotLike && sqlOperator != SqlOperator.NonInset 
                        ? DbExpression.InExpression(SfrReportDocument.PfrRegistrationNumberField, pfrOrg.RegNumbers)
                        : DbExpression.NotInExpression(SfrReportDocument.PfrRegistrationNumberField, pfrOrg.RegNumbers);
        }
    }
}

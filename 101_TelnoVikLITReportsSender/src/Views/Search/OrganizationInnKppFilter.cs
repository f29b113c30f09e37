/*
 * Filters records by an organization's INN and KPP fields. The constructor configures the base
 * OrganizationFilter with InnKpp display mode and search by Title, InnKpp and PfrRegNumbers. It
 * also passes a callback that turns the chosen organization and operator into a database
 * expression, using the two fields given.
 */
using System;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.ReportsSender.Gui;
using OrganizationComboBox = TelnoVik.LIT.ReportsSender.Gui.OrganizationComboBox;

namespace TelnoVik.LIT.ReportsSender.Views.Search
{
    public class OrganizationInnKppFilter : OrganizationFilter
    {
        public OrganizationInnKppFilter(Field innField, Field kppField)
            : base(
                OrganizationComboBox.OrganizationInfoMode.InnKpp,
                OrganizationComboBox.OrganizationSearchMode.Title | OrganizationComboBox.OrganizationSearchMode.InnKpp | OrganizationComboBox.OrganizationSearchMode.PfrRegNumbers,
                "Введите ИНН-КПП или название", (op, org) => { return GetDbExpression(op, org, innField, kppField);})
        {}

        internal static DbExpression GetDbExpression(SqlOperator sqlOperator, string innText, string kppText, Field innField, Field kppField)
        {
            if(sqlOperator != SqlOperator.Eq && sqlOperator != SqlOperator.NotEq)
                throw new ArgumentException("Задан неподдерживаемый оператор", "sqlOperator");
            // Without a KPP, the INN alone is matched anywhere in its field in Normal mode, so
            // "7701" becomes "%7701%".
            if(String.IsNullOrEmpty(kppText))
                return GetInnExpression(sqlOperator, LikeMode.Normal, innText, innField);
            // With a KPP, the INN is built in Starts mode and the KPP in Ends mode through
            // DbExpressionHelper.
            var innDbExpression = GetInnExpression(sqlOperator, LikeMode.Starts, innText, innField);
            var kppDbExpression = DbExpressionHelper.GetLikeTextExpression(kppField, sqlOperator, LikeMode.Ends, kppText);
            // For Eq both parts must match (AND). For NotEq a mismatch in either part is enough
            // (OR), so NotEq is exactly the negation of Eq.
            return DbExpression.LogicExpression(sqlOperator == SqlOperator.Eq ? LogicOperator.And : LogicOperator.Or, innDbExpression, kppDbExpression);
        }

        private static DbExpression GetDbExpression(SqlOperator sqlOperator, IOrganization organization, Field innField, Field kppField)
        {
            return GetDbExpression(sqlOperator, organization.Inn, organization.Kpp, innField, kppField);
        }

        private static DbExpression GetInnExpression(SqlOperator sqlOperator, LikeMode likeMode, string inn, Field innField)
        {
            return DbExpressionHelper.GetLikeTextExpression(innField, sqlOperator, likeMode, inn);
        }
    }
}

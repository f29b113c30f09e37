/*
 * Reuses the text filter's operator list and controls, but interprets the entered text as a
 * combined INN/KPP value. InnKpp.ParseFrom splits the text, and OrganizationInnKppFilter builds a
 * condition over two separate fields.
 */
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Views.Search.Standart;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Advanced
{
    internal class InnKppAdvancedFilter : TextAdvancedFilter
    {
        public InnKppAdvancedFilter(
            OperatorFilterContainer operatorFilterContainer, string fieldFriendlyName, TextFilter textFilter,
            Field innField, Field kppField) : base(operatorFilterContainer, fieldFriendlyName, textFilter)
        {
            this.innField = innField;
            this.kppField = kppField;
        }

        public override DbExpression GetDbExpression()
        {
            // Empty is checked before the cast below, because AdditionalOperator.Empty is not a
            // SqlOperator and cannot be unboxed as one.
            if (SelectedOperator.Equals(AdditionalOperator.Empty))
                return TextFilter.GetEmptyDbExpression();

            var sqlOperator = (SqlOperator)SelectedOperator;

            // When the text filter reports an "any" selection, the typed text is ignored and a
            // catch-all expression for the operator is returned.
            if (TextFilter.IsAnySelected)
                return DbExpression.AnyExpression(sqlOperator);

            var text = TextFilter.InnerControl.Text;

            return GetDbExpression(sqlOperator, text);
        }

        #region Not equal actions

        public override string GetFilterDescription()
        {
            // For Empty the description is only the operator caption, because no value was
            // entered.
            if (!SelectedOperator.Equals(AdditionalOperator.Empty))
                return SqlOperatorControl.Text + " " + TextFilter.InnerControl.Text;
            return SqlOperatorControl.Text;
        }

        public override void SelectDefault()
        {
            TextFilter.SelectDefault();
        }

        #endregion

        /// <summary>
        /// Both parsed parts go to the shared builder together with the two fields given to the
        /// constructor.
        /// </summary>
        private DbExpression GetDbExpression(SqlOperator sqlOperator, string text)
        {
            var innKpp = InnKpp.ParseFrom(text);
            return OrganizationInnKppFilter.GetDbExpression(sqlOperator, innKpp.Inn, innKpp.Kpp, innField, kppField);
        }

        private readonly Field innField;
        private readonly Field kppField;
    }
}

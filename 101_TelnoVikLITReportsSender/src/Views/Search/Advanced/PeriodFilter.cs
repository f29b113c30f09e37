/*
 * Specializes the date filter to a record with start and end fields. Equality means the start
 * field matches the picked start and the end field matches the picked end, so Equals also shows
 * both date pickers. Every other operator falls back to the base logic, run through a two-field
 * provider.
 */
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Advanced
{
    internal class PeriodFilter : DateTimeAdvancedFilter
    {
        /// <summary>
        /// The base class receives startField, but its single-field provider is never built here
        /// because GetDataDbExpressionProvider is overridden.
        /// </summary>
        public PeriodFilter(OperatorFilterContainer operatorFilterContainer, Field startField, Field endField, string fieldFriendlyName) : base(operatorFilterContainer, startField, fieldFriendlyName)
        {
            this.startField = startField;
            this.endField = endField;
            // Built once and returned on every call, unlike the base class, which creates a new
            // provider each time.
            dbExpressionProvider = new DateDbExpressionProvider(startField, endField);
        }

        public override DbExpression GetDbExpression()
        {
            var enumOperator = SelectedOperator;

            var interval = periodStandartControl.GetInterval();
            var first = interval.Start.Date;
            var second = interval.End.Date;

            // The local names greater and less stand for two equality checks joined by And. For
            // example, a pick spanning three days matches only records whose start and end days
            // both equal the picked ones exactly.
            if (enumOperator.Equals(SqlOperator.Equals))
            {
                var greater = DbExpression.FieldExpression(startField, SqlOperator.Equals, first);
                var less = DbExpression.FieldExpression(endField, SqlOperator.Equals, second);

                return DbExpression.LogicExpression(LogicOperator.And, greater, less);
            }

            return base.GetDbExpression();
        }

        protected override DateDbExpressionProvider GetDataDbExpressionProvider()
        {
            return dbExpressionProvider;
        }

        protected override bool IsSecondDateTimePickerEnabled()
        {
            // Adding Equals here makes the change handler put the period control into two-date
            // mode for equality, so both bounds can be picked.
            return base.IsSecondDateTimePickerEnabled() || SelectedOperator.Equals(SqlOperator.Equals);
        }

        private readonly Field startField;
        private readonly Field endField;
        private readonly DateDbExpressionProvider dbExpressionProvider;
    }
}

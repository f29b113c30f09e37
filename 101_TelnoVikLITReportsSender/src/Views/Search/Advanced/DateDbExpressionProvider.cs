/*
 * Builds date DbExpressions over one or two fields, comparing by whole calendar days. Every bound
 * is cut to midnight with Date, "equal" means anywhere within that day, and "greater" starts at
 * the next midnight. With two distinct fields, strict comparisons need both fields to match, while
 * day equality accepts either one. The inclusive and range methods combine these pieces with Or
 * and And.
 */
using System;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Advanced
{
    internal class DateDbExpressionProvider
    {
        private readonly Field field1;
        private readonly Field field2;

        /// <summary>
        /// With one field both slots hold it, and the Equals checks below collapse every result to
        /// a single-field expression.
        /// </summary>
        public DateDbExpressionProvider(Field field1)
            : this(field1, field1)
        {
        }

        public DateDbExpressionProvider(Field field1, Field field2)
        {
            this.field1 = field1;
            this.field2 = field2;
        }

        public DbExpression GetLess(DateTime dateTime)
        {
            return GetExpression(SqlOperator.Less, dateTime);
        }

        public DbExpression GetLessOrEquals(DateTime dateTime)
        {
            return DbExpression.LogicExpression(LogicOperator.Or, GetLess(dateTime), GetEquals(dateTime));
        }

        /// <summary>
        /// Strictly after the day means at or past the following midnight, so any time on the
        /// chosen day itself is excluded.
        /// </summary>
        public DbExpression GetGreater(DateTime dateTime)
        {
            return GetExpression(SqlOperator.GreaterOrEquals, dateTime.AddDays(1));
        }

        public DbExpression GetGreaterOrEquals(DateTime dateTime)
        {
            return DbExpression.LogicExpression(LogicOperator.Or, GetGreater(dateTime), GetEquals(dateTime));
        }

        /// <summary>
        /// For a value of 14:30 on the chosen day, the bounds become that day's midnight
        /// (inclusive) and the next midnight (exclusive), so the time of day never matters.
        /// </summary>
        private static DbExpression GetEquals(Field field, DateTime dateTime)
        {
            var value = dateTime.Date;
            var lessOrEqualToThisDateExpression = DbExpression.FieldExpression(field, SqlOperator.GreaterOrEquals, value);
            var lessThanNextDayExpression = DbExpression.FieldExpression(field, SqlOperator.Less, value.AddDays(1));
            return DbExpression.LogicExpression(LogicOperator.And, lessOrEqualToThisDateExpression, lessThanNextDayExpression);
        }

        private DbExpression GetExpression(SqlOperator sqlOperator, DateTime dateTime)
        {
            var value = dateTime.Date;
            var expression1 = DbExpression.FieldExpression(field1, sqlOperator, value);
            var expression2 = DbExpression.FieldExpression(field2, sqlOperator, value);
            // Equal fields would give two identical comparisons, so only one is returned.
            return field1.Equals(field2) ? expression1 : DbExpression.LogicExpression(LogicOperator.And, expression1, expression2);
        }

        public DbExpression GetEquals(DateTime dateTime)
        {
            return field1.Equals(field2) ? GetEquals(field1, dateTime) : DbExpression.LogicExpression(LogicOperator.Or, GetEquals(field1, dateTime), GetEquals(field2, dateTime));
        }

        /// <summary>
        /// Inclusive at both ends: the whole first day and the whole last day count.
        /// </summary>
        public DbExpression Belongs(DateTime dateTime1, DateTime dateTime2)
        {
            return DbExpression.LogicExpression(LogicOperator.And, GetGreaterOrEquals(dateTime1), GetLessOrEquals(dateTime2));
        }

        /// <summary>
        /// Complement of Belongs: earlier than the first day's midnight, or at or past the midnight
        /// after the second day.
        /// </summary>
        public DbExpression NotBelongs(DateTime dateTime1, DateTime dateTime2)
        {
            return DbExpression.LogicExpression(LogicOperator.Or, GetLess(dateTime1), GetGreater(dateTime2));
        }
    }
}

/*
 * Combines the collected filter conditions into one expression per filter name. Entries sharing a
 * FilterName are ORed together in input order. Groups come out in the order their name first
 * appears, and an empty input yields an empty list.
 */
using System.Collections.Generic;
using System.Linq;

using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Tools.Extensions;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Advanced
{
    internal static class DbExpressionAdvancedGenerator
    {
        public static IList<DbExpression> GetDbExpressions(IList<DbExpressionInfo> dbExpressions)
        {
            var dbExpressionsResult = new List<DbExpression>();

            dbExpressions.GroupBy(info => info.FilterName).ForEach(group =>
            {
                var expressionsFromOneInputGroup = group.Select(info => info.DbExpression).ToArray();
                // Each group holds at least one entry, so LogicExpression always receives a
                // non-empty array.
                dbExpressionsResult.Add(DbExpression.LogicExpression(LogicOperator.Or, expressionsFromOneInputGroup));
            });
            return dbExpressionsResult;
        }
    }
}

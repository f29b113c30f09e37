/*
 * Pairs a built DbExpression with a flag for whether an equality-type operator was chosen and the
 * name of the filter it came from. DbExpressionAdvancedGenerator groups on that name.
 */
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Advanced
{
    internal class DbExpressionInfo
    {
        public DbExpressionInfo(DbExpression dbExpression, bool isEqualToType, string filterName)
        {
            DbExpression = dbExpression;
            IsEqualToType = isEqualToType;
            FilterName = filterName;
        }

        public DbExpression DbExpression { get; set; }
        public bool IsEqualToType { get; set; }
        public string FilterName { get; set; }
    }
}

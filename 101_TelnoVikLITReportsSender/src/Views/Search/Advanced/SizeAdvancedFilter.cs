/*
 * Turns the number entered in the numeric spinner into a size by multiplying it by 1024. The
 * scaled size is used both in the query and in the description, which FileSizeTransformer formats.
 */
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Advanced
{
    internal class SizeAdvancedFilter : NumericAdvancedFilter
    {
        public SizeAdvancedFilter(OperatorFilterContainer operatorFilterContainer, Field field, string fieldFriendlyName, string controlCaption) : base(operatorFilterContainer, field, fieldFriendlyName, controlCaption)
        {
        }

        public override DbExpression GetDbExpression()
        {
            // The query compares the scaled size, so an entry of 3 is compared as 3072.
            var size = 1024*Value;
            return DbExpression.FieldExpression(Field, (SqlOperator)SelectedOperator, size);
        }
        public override string GetFilterDescription()
        {
            var value = 1024 * Value;
            // Scaled the same way as the query, so the text describes the value actually compared.
            return SqlOperatorControl.Text + " " + FileSizeTransformer.FileSizeToString(value);
        }
    }
}

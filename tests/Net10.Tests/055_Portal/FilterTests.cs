/*
 * Checks the details of filter handling. And skips null. Field names are written camelCased or
 * uppercased, and quotes in values are escaped. Field lookup ignores case. Restriction holds only
 * when every part narrows the search.
 */
using Kontur.Rest.Filter;
using Portal.Common;
using Xunit;

namespace Tests.PortalDataModel
{
    /// <summary>
    /// Search filters: combined with And, written as the "Filter" query value, and judged restricted
    /// (narrow enough to search by) or not.
    /// </summary>
    public class FilterTests
    {
        [Fact]
        public void And_joins_comparisons_into_the_query_text()
        {
            IFilter login = new ComparisonFilter("Base/Login", "a\"b");
            // Chaining And(null) leaves the filter unchanged, and the number 42 is written as a
            // quoted string.
            var filter = login.And(new ComparisonFilter("base/inn", 42, ComparisonOperator.Contains)).And(null);

            Assert.Equal("(base/login eq \"a\\\"b\" and base/inn contains \"42\")", filter.SerializeToString(FilterFieldFormatMode.FieldsAsCamelCase));
            Assert.Equal("(Base/Login eq \"a\\\"b\" and Base/Inn contains \"42\")", filter.SerializeToString(FilterFieldFormatMode.Uppercased));
            Assert.True(filter.ContainsField("BASE/INN"));
        }

        [Fact]
        public void Filter_is_restricted_only_when_every_part_narrows_the_search()
        {
            var byLogin = new ComparisonFilter("base/login", "x");

            Assert.True(byLogin.IsRestricted());
            // A {base-any} field, a {Blank} value, or an Or of restricted parts each makes the
            // filter unrestricted.
            Assert.False(byLogin.And(new ComparisonFilter("{base-any}", "x")).IsRestricted());
            Assert.False(new ComparisonFilter("base/login", "{Blank}").IsRestricted());
            Assert.False(new LogicalFilter(LogicalOperator.Or, new IFilter[] { byLogin, byLogin }).IsRestricted());
        }
    }
}

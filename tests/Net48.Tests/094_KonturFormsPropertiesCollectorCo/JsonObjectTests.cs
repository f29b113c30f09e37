using Kontur.Forms.PropertiesCollector.Common.Interoperability;
using Xunit;

namespace Tests.PropertiesCollectorCommon
{
    public class JsonObjectTests
    {
        [Fact]
        public void WritesNestedValuesAndSkipsNullsWhenAsked()
        {
            // false writes null members as null, true drops them: inner keeps n, outer omits
            // missing.
            var inner = new JsonObject(false);
            inner.Add<string>("n", null);
            var outer = new JsonObject(true);
            outer.Add("name", "a \"b\"");
            outer.Add<int?>("missing", null);
            outer.Add("sum", 12.5m);
            outer.Add("inner", inner);

            // The decimal prints as 12.5.
            Assert.Equal("{ \"name\" : \"a \\\"b\\\"\", \"sum\" : 12.5, \"inner\" : { \"n\" : null } }", outer.ToString());
        }
    }
}

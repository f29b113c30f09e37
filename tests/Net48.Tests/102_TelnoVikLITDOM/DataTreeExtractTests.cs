using System.Linq;
using TelnoVik.LIT.DOM;
using Xunit;

namespace Tests.TelnoVikLITDOM
{
    /// <summary>
    /// Nodes matched by an XPath are extracted into a new tree of the same schema, with their
    /// same-named siblings when asked.
    /// </summary>
    public class DataTreeExtractTests
    {
        private const string SchemaXml =
            "<schema xmlns='http://www.kontur-extern.ru/schema/dom/data'>" +
            "  <node lexeme='Отчет' name='Отчет'>" +
            "    <node lexeme='Строка' name='Строка' multiple='true'>" +
            "      <node lexeme='Сумма' name='Сумма'/>" +
            "    </node>" +
            "  </node>" +
            "</schema>";

        [Fact]
        public void ExtractWithSiblings_CopiesEveryMatchedNodeWithItsSubtree()
        {
            var tree = DomCheckTests.LoadTree(SchemaXml, "<Отчет><Строка><Сумма value='1'/></Строка><Строка><Сумма value='2'/></Строка></Отчет>");

            var extracted = tree.Extract(true, new XPathInfo("Строка"));

            Assert.Equal(new[] { "1", "2" }, extracted.RootNode.GetNodeList("Строка").Select(n => n.GetSingleNode("Сумма")?.Value));
        }
    }
}

using TelnoVik.LIT.DOM;
using Xunit;

namespace Tests.TelnoVikLITDOM
{
    /// <summary>
    /// A data tree switched to another category keeps the nodes of that category and of the common
    /// one (a schema node without a category is common) and drops those of other categories.
    /// </summary>
    public class CategoryTransformerTests
    {
        private const string SchemaXml =
            "<schema xmlns='http://www.kontur-extern.ru/schema/dom/data'>" +
            "  <node lexeme='Отчет' name='Отчет'>" +
            "    <node lexeme='ИНН' name='ИНН организации' category='syntax'/>" +
            "    <node lexeme='Примечание' name='Примечание'/>" +
            "    <node lexeme='Итог' name='Итог' category='semantics'/>" +
            "  </node>" +
            "</schema>";

        [Fact]
        public void SwitchToSyntax_KeepsTheCommonNodes()
        {
            var tree = DomCheckTests.LoadTree(SchemaXml, "<Отчет><ИНН value='7701234567'/><Примечание value='за март'/><Итог value='5'/></Отчет>");

            new CategoryTransformer().TransformCategory(tree.RootNode, Category.Syntax);

            Assert.Equal("7701234567", tree.RootNode.GetSingleNode("ИНН").Value);
            Assert.Equal("за март", tree.RootNode.GetSingleNode("Примечание")?.Value);
            Assert.Null(tree.RootNode.GetSingleNode("Итог"));
        }
    }
}

using System.Linq;
using Kontur.Forms.KCLang.Parsing;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar.Path;
using Xunit;

namespace Tests.KonturFormsPropertiesCollectorMe
{
    /// <summary>
    /// Paths of property sets go through the path grammar (the generated ANTLR parser) into the
    /// filter operations and variables the compiler emits.
    /// </summary>
    public class PathGrammarTests
    {
        private static readonly AntlrProcessor processor = new AntlrProcessor(new Visitor());

        [Fact]
        public void Process_PathWithFilter_GivesFilterOperationsAndVariables()
        {
            var container = processor.Process("/Файл/Документ/СвПл[@Код = '1' and Сумма/@Знач >= 100 or @Вид != %kind]/*/@ИНН");

            // Filters are removed from Path and kept under the prefix they follow.
            Assert.Equal("/Файл/Документ/СвПл/*/@ИНН", container.Path);
            var filter = container.PathPrefixToFilterInfo["/Файл/Документ/СвПл"];
            Assert.Equal("[@Код = '1' and Сумма/@Знач >= 100 or @Вид != %kind]", filter.OriginalExpression);

            // and binds tighter than or: the filter is (A and B) or C.
            var or = Assert.IsType<OrOperation>(filter.Operation);
            var and = Assert.IsType<AndOperation>(or.Operands[0]);
            var eq = Assert.IsType<EqOperation>(and.Operands[0]);
            Assert.Equal("/Файл/Документ/СвПл/*/@Код", Assert.IsType<VarOperation>(eq.LeftOperation).Name);
            Assert.Equal("1", Assert.IsType<ConstOperation>(eq.RightOperation).Value.stringValue);
            var ge = Assert.IsType<GeOperation>(and.Operands[1]);
            Assert.Equal(100m, Assert.IsType<ConstOperation>(ge.RightOperation).Value.decimalValue);
            // != is built as Not over Eq.
            var notEq = Assert.IsType<EqOperation>(Assert.IsType<NotOperation>(or.Operands[1]).Target);
            // %kind is an outside variable, named without the percent sign.
            Assert.Equal("kind", Assert.IsType<VarOperation>(notEq.RightOperation).Name);

            // Listed in order of appearance; %kind is not among them.
            Assert.Equal(new[] {"/Файл/Документ/СвПл/*/@Код", "/Файл/Документ/СвПл/*/Сумма/@Знач", "/Файл/Документ/СвПл/*/@Вид"},
                container.RawVariableInfos.Select(v => v.Path));
        }

        [Fact]
        public void Process_SetOperandInFilter_BecomesAnyOverTheList()
        {
            var container = processor.Process("/Файл/Строка[Код/*/@Зн = '5']/*/@Сумма");

            var any = Assert.IsType<AnyOperation>(container.PathPrefixToFilterInfo["/Файл/Строка"].Operation);
            // A set operand compared to a constant becomes Any over a list aggregate, recorded as
            // one function call.
            Assert.Equal("list", any.List.AggrFunc);
            Assert.Single(container.FunctionCallInfos);
        }

        [Fact]
        public void Process_SyntaxError_Throws()
        {
            Assert.Throws<AntlrParseException>(() => processor.Process("/Файл/Документ[@Код = ]/*"));
        }
    }
}

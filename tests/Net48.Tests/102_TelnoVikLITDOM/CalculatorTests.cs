/*
 * Tests Calculate on Form, a CalculatorStatistics subclass, by naming one of its methods and
 * running it on the root node of a one-node tree. DomCheckTests.LoadTree loads that tree from an
 * inline schema and an empty report.
 */
using TelnoVik.LIT.DOM;
using Xunit;

namespace Tests.TelnoVikLITDOM
{
    /// <summary>
    /// A form's formulas are methods of its calculator, a subclass of the DOM's calculators, called
    /// by name on a node of the data tree.
    /// </summary>
    public class CalculatorTests
    {
        private class Form : CalculatorStatistics
        {
            public ValueMatrix Раздел2() => GetValue("1-2", "3-4");

            public bool ПериодЧетвертогоКвартала() => IsCorrectPeriods("01.10.2024", "31.12.2024");

            public string ОтправительБезПервогоПоля() => UnSplitSenderInfo("0110");
        }

        private static DataTreeNode Report() =>
            DomCheckTests.LoadTree("<schema xmlns='http://www.kontur-extern.ru/schema/dom/data'><node lexeme='Отчет' name='Отчет'/></schema>", "<Отчет/>").RootNode;

        [Fact]
        public void StatisticsColumnsFromTheThird_WithNoRows_ReadAsZeros()
        {
            // The report has no rows, so the matrix for the given columns is expected to compare
            // equal to 0m.
            var matrix = (ValueMatrix)new Form().Calculate(Report(), null, null, "Раздел2");

            Assert.True(matrix == 0m);
        }

        [Fact]
        public void FourthQuarterPeriod_IsCorrect()
        {
            Assert.True((bool)new Form().Calculate(Report(), null, null, "ПериодЧетвертогоКвартала"));
        }

        [Fact]
        public void SenderInfoPattern_WithoutTheFirstField_HasNoLeadingComma()
        {
            // For the argument given, the pattern is expected to start at {1} with no comma before
            // it.
            Assert.Equal("{1},{2}", new Form().Calculate(Report(), null, null, "ОтправительБезПервогоПоля"));
        }
    }
}

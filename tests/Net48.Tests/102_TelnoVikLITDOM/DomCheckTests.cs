/*
 * Loads report XML into a `DataTree` built on a schema parsed from a string. It runs the
 * syntax-category `Checker` between `StartErrorLog` and `StopErrorLog`, so the log holds what the
 * check reported. The static helpers are shared with the other DOM tests. The tests here check a
 * valid report, an INN that breaks its type, and a report with an XML comment in it.
 */
using System.Linq;
using System.Xml;
using TelnoVik.LIT.DOM;
using TelnoVik.LIT.DOM.Storage.Schema;
using Xunit;

namespace Tests.TelnoVikLITDOM
{
    /// <summary>
    /// Loads a report into the data tree of its schema and checks it the way PFRDocument does
    /// (Checker, syntax category, common checks), collecting the errors in the tree's error log.
    /// </summary>
    public class DomCheckTests
    {
        private const string SchemaXml =
            "<schema xmlns='http://www.kontur-extern.ru/schema/dom/data'>" +
            "  <node lexeme='Отчет' name='Отчет' category='syntax' errorSourceType='TelnoVik.LIT.DOM.FormRequisitesErrorSource'>" +
            "    <node lexeme='ИНН' name='ИНН организации' type='sys:ИННЮЛ' category='syntax'/>" +
            "    <node lexeme='КПП' name='КПП организации' type='sys:КПП' category='syntax'/>" +
            "  </node>" +
            "</schema>";

        /// <summary>
        /// The schema is built from the document element and named "test".
        /// </summary>
        internal static Schema LoadSchema(string schemaXml)
        {
            var schemaDocument = new XmlDocument();
            schemaDocument.LoadXml(schemaXml);
            return new Schema(schemaDocument.DocumentElement, "test");
        }

        internal static DataTree LoadTree(string schemaXml, string reportXml)
        {
            // The tree takes the schema before the report is loaded into it.
            var tree = new DataTree(LoadSchema(schemaXml));
            tree.LoadXml(reportXml);
            return tree;
        }

        internal static ErrorLog CheckSyntax(DataTree tree)
        {
            // The log must start before the check and stop after it, or the check's errors would
            // not be gathered in it.
            var log = tree.StartErrorLog();
            new Checker().Check(tree.RootNode, Category.Syntax, true);
            tree.StopErrorLog(log);
            return log;
        }

        private static ErrorLog LoadAndCheck(string reportXml) => CheckSyntax(LoadTree(SchemaXml, reportXml));

        [Fact]
        public void GoodReport_HasNoErrors()
        {
            var log = LoadAndCheck("<Отчет><ИНН value='7701234567'/><КПП value='770101001'/></Отчет>");

            Assert.Empty(log);
        }

        [Fact]
        public void ReportBreakingTheInnType_GetsAnErrorOnThatNode()
        {
            // An INN of 8 digits instead of 10 fails its type, and only that node gets an error.
            var log = LoadAndCheck("<Отчет><ИНН value='77012345'/><КПП value='770101001'/></Отчет>");

            var error = Assert.Single(log);
            Assert.Equal(ErrorLevel.Error, error.Level);
            // The error text has to quote the bad value.
            Assert.Contains("77012345", error.Description);
        }

        [Fact]
        public void ReportWithAComment_IsLoadedAndChecked()
        {
            // A comment node before `ИНН` must neither stop the load nor add an error.
            var log = LoadAndCheck("<Отчет><!-- выгружено --><ИНН value='7701234567'/><КПП value='770101001'/></Отчет>");

            Assert.Empty(log);
        }
    }
}

/*
 * Loads an ION request from form XML with `IONLoader`, using a map from form names and field codes
 * to schema lexemes. It checks the resulting tree and the properties `IONPropertiesCollector`
 * reads from it. The tree is then saved by `IONSaver` and re-read by `IONRequestProperties`, whose
 * type, inspection, date and file name must agree with the form. A second test maps INN to the
 * individual's lexeme and expects the 12-digit INN among the properties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using TelnoVik.LIT.DOM;
using Xunit;

namespace Tests.TelnoVikLITDOM
{
    /// <summary>
    /// An ION request is loaded from a form's requisites and fields into the data tree of the shipped
    /// ION schema, its properties are collected, and the request saved by IONSaver reads back.
    /// </summary>
    public class IonRequestTests
    {
        /// <summary>
        /// Requisites are matched by name, and fields by the code before the first slash in their
        /// `code`.
        /// </summary>
        private const string FormData =
            "<form>" +
            "<req name='НомФайл' value='000001'/><req name='ДатаФайл' value='25.03.2024'/>" +
            "<req name='ИНН' value='7701234567'/><req name='КПП' value='770101001'/><req name='НО' value='7701'/>" +
            "<field code='П000010000101/1/0' value='1'/><field code='П000010000102/1/0' value='2024'/>" +
            "<field code='П000010000202/1/0' value='1'/>" +
            "<field code='П000010000301/1/1' value='18210101011011000110'/><field code='П000010000302/1/1' value='45000000'/>" +
            "</form>";

        /// <summary>
        /// Maps form names to schema lexemes. Here INN maps to the organization's lexeme, and the
        /// individuals test maps it to `ИННФЛ`.
        /// </summary>
        private static readonly Dictionary<string, string> codes = new Dictionary<string, string>
            {
                {"ИНН", "ИННЮЛ"}, {"П000010000101", "ВидУсл"}, {"П000010000102", "ГодЗапр"},
                {"П000010000301", "КБК"}, {"П000010000302", "ОКАТО"}
            };

        [Fact]
        public void Request_IsLoadedIntoItsSchemaAndReadsBackAfterSaving()
        {
            var form = new XmlDocument();
            form.LoadXml(FormData);

            var tree = new IONLoader(form.DocumentElement, codes).GetDataTree(new Settings());

            var root = tree.RootNode;
            Assert.Equal("К_2_180_06_001_001", root.Name);
            // With an organization's INN, the sender has no individual's node.
            Assert.Null(root.GetSingleNode("СлЧаст/ОтпрФайл/ИдОтпр/ФЛ"));
            Assert.Equal("1", root.GetSingleNode("ИнфЧаст/ТребУслуг/УслВыбПолУсл").Value);
            // The services part has exactly one child.
            Assert.Single(root.GetNodeList("ИнфЧаст/ТребУслуг/*"));
            // The predicate picks the `СвНал` whose `КБК` has the given value and reads its
            // `ОКАТО`.
            Assert.Equal("45000000", root.GetSingleNode("ИнфЧаст/СвНал[КБК/@value='18210101011011000110']/ОКАТО").Value);
            var properties = new IONPropertiesCollector().GetProperties(root);
            // The description is built from the requested year, 2024.
            Assert.Equal("ИОН запрос за 2024 год", properties["AccountDescription"]);
            Assert.Equal("7701", properties["IDPol"]);
            Assert.Equal("7701234567", properties["INN"]);
            Assert.Equal("770101001", properties["KPP"]);

            using (var saved = new MemoryStream())
            {
                new IONSaver().Save(root, saved);
                // The bytes are read back as a request, and "request.xml" is only the name passed
                // with them.
                var request = new IONRequestProperties(saved.ToArray(), "request.xml");

                Assert.Equal(RequestType.СправкаОСостоянииРасчетов, request.RequestType);
                Assert.Equal("7701", request.InspectionCode);
                Assert.Equal(new DateTime(2024, 3, 25), request.DateOfForming);
                // Built from the inspection code, INN followed by KPP, the file date as ddMMyyyy
                // and the file number.
                Assert.Equal("NP_NO_7701_7701234567770101001_25032024_000001.xml", request.OriginalFileName);
            }
        }

        [Fact]
        public void IndividualsRequest_HasTheInnOfTheIndividual()
        {
            var form = new XmlDocument();
            form.LoadXml("<form><req name='ИНН' value='770123456789'/><req name='НО' value='7701'/></form>");

            // The only mapping is INN to the individual's lexeme, and the form has no field.
            var tree = new IONLoader(form.DocumentElement, new Dictionary<string, string> {{"ИНН", "ИННФЛ"}}).GetDataTree(new Settings());

            Assert.Equal("770123456789", new IONPropertiesCollector().GetProperties(tree.RootNode)["INN"]);
        }
    }
}

/*
 * Reads the file twice. First it is loaded into an XmlDocument and queried by XPath for the
 * signer, the taxpayer's names and the declaration and claim file names. Then the inherited
 * requisite-reader Collect runs over the same stream. Both passes add into the shared properties
 * collection, which is returned.
 */
using System.Collections.Specialized;
using System.IO;
using System.Xml;
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties;
using Kontur.FormsClassification.Core;
using TelnoVik.LIT.DOM.Helpers;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
    internal class AnswerOnClaimPropertiesCollector : F5PropertiesCollector
    {
        public AnswerOnClaimPropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot) : base(gfv, classificationSnapshot) {}

        public override NameValueCollection GetProperties(Stream file)
        {
            // Rewinds before each pass, because XmlDocument.Load consumes the stream and the
            // second reader must start from the beginning.
            file.Seek(0, SeekOrigin.Begin);
            // A null XmlResolver keeps the load from fetching any external resources the document
            // refers to.
            var xmlDoc = new XmlDocument { XmlResolver = null };
            xmlDoc.Load(file);
            Collect(xmlDoc);
            file.Seek(0, SeekOrigin.Begin);
            using (var reader = XmlReader.Create(file))
                Collect(new XmlRequisiteReaderLegacy(reader, classificationSnapshot.ClassificationTrash, gfv));
            return properties;
        }

        private void Collect(XmlNode doc)
        {
            AddProperty("КодМРИ", GetNodeValue(doc, "//@КодМРИ"));

            AddProperty("Подписант/ФИО/@Фамилия", GetNodeValue(doc, "//Подписант/ФИО/@Фамилия"));
            AddProperty("Подписант/ФИО/@Имя", GetNodeValue(doc, "//Подписант/ФИО/@Имя"));
            AddProperty("Подписант/ФИО/@Отчество", GetNodeValue(doc, "//Подписант/ФИО/@Отчество"));
            AddProperty("Подписант/@ПрПодп", GetNodeValue(doc, "//Подписант/@ПрПодп"));
            AddProperty("Подписант/СвПред/@НаимДок", GetNodeValue(doc, "//Подписант/СвПред/@НаимДок"));

            AddProperty("НПЮЛ/@НаимОрг", GetNodeValue(doc, "//НПЮЛ/@НаимОрг"));

            AddProperty("НПФЛ/ФИО/@Фамилия", GetNodeValue(doc, "//НПФЛ/ФИО/@Фамилия"));
            AddProperty("НПФЛ/ФИО/@Имя", GetNodeValue(doc, "//НПФЛ/ФИО/@Имя"));
            AddProperty("НПФЛ/ФИО/@Отчество", GetNodeValue(doc, "//НПФЛ/ФИО/@Отчество"));
            AddProperty("@ИмяФайлаДекларации", GetNodeValue(doc, "//@ИмяФайлаДекларации"));
            AddProperty("@ИмяФайлаТребования", GetNodeValue(doc, "//@ИмяФайлаТребования"));
            // The entrepreneur's name parts are read back from properties under the keys used just
            // above.
            var lastNameEntrepreneur = properties["НПФЛ/ФИО/@Фамилия"];
            var nameEntrepreneur = properties["НПФЛ/ФИО/@Имя"];
            var patronymicEntrepreneur = properties["НПФЛ/ФИО/@Отчество"];
            // Null only when all three parts are absent. Otherwise the parts are joined with
            // single spaces and absent ones become empty, so "A", null, "C" gives "A  C".
            var fullNameEntrepreneur = lastNameEntrepreneur == null
                                       && nameEntrepreneur == null
                                       && patronymicEntrepreneur == null
                                           ? null
                                           : lastNameEntrepreneur + " " + nameEntrepreneur + " " + patronymicEntrepreneur;
            // An organisation name takes precedence over the entrepreneur's full name.
            var nameOrg = properties["НПЮЛ/@НаимОрг"] ?? fullNameEntrepreneur;

            AddPayerProperties(GetNodeValue(doc, "//НПЮЛ/@ИННЮЛ"), GetNodeValue(doc, "//НПФЛ/@ИННФЛ"), GetNodeValue(doc, "//НПЮЛ/@КПП"), nameOrg);
        }

        /// <summary>
        /// Takes the first node the XPath expression matches and maps it to its Value through the
        /// Return helper.
        /// </summary>
        private static string GetNodeValue(XmlNode node, string xPath)
        {
            return node.SelectSingleNode(xPath).Return(a => a.Value);
        }
    }
}

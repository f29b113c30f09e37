/*
 * Collects properties for this document type by reading the same stream twice. The first pass
 * loads it into an XmlDocument and sets payer properties through XPath. The stream is then rewound
 * and read again through XmlRequisiteReaderLegacy for the inherited collector logic. MriCode is
 * removed from the result at the end. The stream must be seekable, because both passes start by
 * moving back to position zero.
 */
using System.Collections.Specialized;
using System.IO;
using System.Xml;
using Kontur.FormsClassification.Core;
using TelnoVik.LIT.DOM.Helpers;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
    internal class JournalAccountInvoicePropertiesCollector : F5PropertiesCollector
    {
        public JournalAccountInvoicePropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot)
            : base(gfv, classificationSnapshot)
        {
        }

        public override NameValueCollection GetProperties(Stream file)
        {
            file.Seek(0, SeekOrigin.Begin);
            // Setting XmlResolver to null stops the load from fetching external resources that the
            // document refers to.
            var doc = new XmlDocument { XmlResolver = null };
            doc.Load(file);
            Collect(doc);

            file.Seek(0, SeekOrigin.Begin);
            using (var xmlReader = XmlReader.Create(file))
            {
                var reader = new XmlRequisiteReaderLegacy(xmlReader, classificationSnapshot.ClassificationTrash, gfv, null);
                Collect(reader);
            }
            // Removed after both passes, so MriCode is dropped even if the inherited collection
            // added it.
            properties.Remove("MriCode");
            return properties;
        }

        private void Collect(XmlNode doc)
        {
            // Uses the organisation name if present, otherwise joins surname, first name and
            // patronymic with spaces. A missing part adds nothing, so when all three are absent
            // the result is two spaces.
            var payerOrg = GetNodeValue(doc, "//СвНП/СведЮЛ/@НаимОрг") ?? (GetNodeValue(doc, "//СвНП/СведИП/ФИОИП/@Фамилия")+" "+GetNodeValue(doc, "//СвНП/СведИП/ФИОИП/@Имя")+" "+GetNodeValue(doc, "//СвНП/СведИП/ФИОИП/@Отчество"));

            AddPayerProperties(GetNodeValue(doc, "//СвНП/СведЮЛ/@ИННЮЛ"),
                               GetNodeValue(doc, "//СвНП/СведИП/@ИННФЛ"),
                               GetNodeValue(doc, "//СвНП/СведЮЛ/@КПП"),
                               payerOrg);
        }

        /// <summary>
        /// Takes the value of the first node that the XPath matches.
        /// </summary>
        private static string GetNodeValue(XmlNode node, string xPath)
        {
            return node.SelectSingleNode(xPath).Return(a => a.Value);
        }
    }
}

/*
 * Reads the header of a PFR 7 report. The whole stream is loaded into an XmlDocument and the root
 * element is checked. A reader is picked from the shape of the batch element, the common data is
 * read, and the form name decides which document type is returned. Any other root element raises
 * PFRDocumentException.
 */
using System.IO;
using System.Linq;
using System.Xml;

namespace TelnoVik.LIT.DOM.Documents.PFR
{
    /// <summary>
    /// Reads the header of a PFR 7 file (root ФайлПФР). A batch with an inventory (опись) is read by
    /// Pfr7Reader, a batch of one document by Pfr7SingleUnitFormatReader, a file without a batch by
    /// Pfr7UnknownIncomingDocumentsFormatReader. АДВ-11 gives an ADV11Document.
    /// </summary>
    public class PfrDocumentFactory
    {
        /// <summary>
        /// A batch that has any of these as a direct child element counts as a batch with an
        /// inventory.
        /// </summary>
        private static readonly string[] inventoryNames =
            {
                "ВХОДЯЩАЯ_ОПИСЬ",
                "ВХОДЯЩАЯ_ОПИСЬ_РЕЕСТРА",
                "ВХОДЯЩАЯ_ОПИСЬ_ПО_СТРАХОВЫМ_ВЗНОСАМ",
                "ВХОДЯЩАЯ_ОПИСЬ_ПО_СУММАМ_ВЫПЛАТ",
                "ВХОДЯЩАЯ_ОПИСЬ_ПО_СУММАМ_ВЫПЛАТ_И_ПО_СТРАХОВЫМ_ВЗНОСАМ",
                "СВЕДЕНИЯ_ПО_ПАЧКЕ_ПРИЛОЖЕНИЙ_К_РСВ_1",
                "СВЕДЕНИЯ_ПО_ПАЧКЕ_ДОКУМЕНТОВ_РАЗДЕЛА_6"
            };

        private readonly Stream content;

        public PfrDocumentFactory(Stream content)
        {
            // The stream is kept as given, and this class does not dispose it.
            this.content = content;
        }

        public IPFRDocument GetPfrDocument()
        {
            var doc = new XmlDocument();
            doc.Load(content);
            // LocalName is compared, so a namespace prefix on the root does not matter.
            if (doc.DocumentElement == null || doc.DocumentElement.LocalName != "ФайлПФР")
                throw new PFRDocumentException();
            var xpath = new XPath();
            var xmlnsManager = new XmlNamespaceManager(doc.NameTable);
            var batch = doc.SelectSingleNode(xpath.Start("ФайлПФР", true).A("ПачкаВходящихДокументов").ToString(), xmlnsManager);
            Pfr7Reader reader;
            // With no batch element, the reader for files without a batch is used. A batch with an
            // inventory child goes to Pfr7Reader, and any other batch goes to the single-unit
            // reader.
            if (batch == null)
                reader = new Pfr7UnknownIncomingDocumentsFormatReader(doc, xpath, xmlnsManager);
            else if (batch.ChildNodes.OfType<XmlElement>().Any(e => inventoryNames.Contains(e.LocalName)))
                reader = new Pfr7Reader(doc, xpath, xmlnsManager);
            else
                reader = new Pfr7SingleUnitFormatReader(doc, xpath, xmlnsManager);
            // The common data is read first, because the form name decides the result. For АДВ-11
            // the same reader then reads the extra data.
            var commonData = reader.ReadCommonData();
            if (commonData.FormName == "АДВ-11")
                return new ADV11Document(reader.ReadAdv11Data(), commonData);
            return new PFRDocument(commonData);
        }
    }
}

/*
 * Handles files whose document element follows ИмяФайла directly under the ФайлПФР root instead of
 * sitting in a batch. It repoints the single-document element and the file-name source, and
 * otherwise reads like the single-unit reader.
 */
using System.Xml;

namespace TelnoVik.LIT.DOM.Documents.PFR
{
    internal class Pfr7UnknownIncomingDocumentsFormatReader : Pfr7SingleUnitFormatReader
    {
        public Pfr7UnknownIncomingDocumentsFormatReader(XmlDocument doc, XPath xpath, XmlNamespaceManager xmlnsManager)
            : base(doc, xpath, xmlnsManager)
        {
            filenameElement = (XmlElement)doc.SelectSingleNode(xpath.Start("ФайлПФР", true).A("ИмяФайла").ToString(), xmlnsManager);
            // Replaces the choice made by the base constructor. It takes the node right after
            // ИмяФайла, or the root's child matched by All(true) when there is no ИмяФайла.
            единичныйДокумент = (XmlElement)(filenameElement == null
                ? doc.SelectSingleNode(xpath.Start("ФайлПФР", true).All(true).ToString(), xmlnsManager)
                : filenameElement.NextSibling);
        }

        protected override string GetFileName()
        {
            // Takes the file name from the element's InnerXml and throws when ИмяФайла is missing.
            string result = filenameElement == null ? null : filenameElement.InnerXml;
            if (result == null)
                throw new PFRFileNameNotFoundException();
            return result;
        }

        private readonly XmlElement filenameElement;
    }
}

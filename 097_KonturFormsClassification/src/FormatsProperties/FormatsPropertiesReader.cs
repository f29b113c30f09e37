/*
 * Turns a formats-properties XML document into a FormatPropertiesContainer. The fp prefix is bound
 * to the namespace "formats-properties.xsd", so element names match only in that namespace. Every
 * fp child of the root fp:formats other than bindings, conversions and properties becomes a
 * NamedSet. Those three sections are each taken from the first matching element anywhere in the
 * document, through //.
 */
using System;
using System.Linq;
using System.Xml;

namespace Kontur.FormsClassification.FormatsProperties
{
    internal static class FormatsPropertiesReader
    {
        public static FormatPropertiesContainer ReadAll(XmlDocument fpDocument)
        {
            var namespaceManager = new XmlNamespaceManager(fpDocument.NameTable);
            namespaceManager.AddNamespace("fp", "formats-properties.xsd");

            var customSets = (fpDocument
                .SelectNodes(
                    "/fp:formats/fp:*[local-name()!='bindings' and local-name() != 'conversions' and local-name() != 'properties']",
                    namespaceManager) ?? throw new Exception("Invalid XML"))
                .Cast<XmlElement>()
                .Select(element => new NamedSet(element))
                .ToList();

            var formatPropertiesSet = new FormatPropertiesSet(fpDocument.SelectSingleNode("//fp:properties", namespaceManager) as XmlElement);
            var propertyConversionsSet = new PropertyConversionsSet(fpDocument.SelectSingleNode("//fp:conversions", namespaceManager) as XmlElement);

            var formatBindingsSet = new FormatBindingsSet(fpDocument.SelectSingleNode("//fp:bindings", namespaceManager) as XmlElement);

            return new FormatPropertiesContainer(formatPropertiesSet, propertyConversionsSet, formatBindingsSet, customSets);
        }
    }
}

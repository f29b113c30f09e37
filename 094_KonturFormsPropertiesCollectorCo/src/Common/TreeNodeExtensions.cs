/*
 * Reads a single document by wrapping its reader in a one-item list for CollectPropertiesFrom.
 */
using System.Collections.Generic;
using System.Xml;

namespace Kontur.Forms.PropertiesCollector.Common
{
    public static class TreeNodeExtensions
    {
        public static IEnumerable<IProperty> CollectPropertiesFrom(this ITreeNode treeNode, XmlReader documentReader) =>
            treeNode.CollectPropertiesFrom(new List<XmlReader> {documentReader});
    }
}

/*
 * Reads and writes named XML properties that are grouped into named sets, using the set storage
 * inherited from SetOfExtendableSets. Every lookup goes through GetSetItems(setName), and each
 * FormatProperty does its own XPath read or write against the document.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Kontur.FormsClassification.FormatsProperties
{
    public class FormatPropertiesSet : SetOfExtendableSets<FormatProperty>
    {
        public FormatPropertiesSet(XmlElement element)
            : base(element)
        {
        }

        public string ReadProperty(XmlDocument document, string setName, PropertyEnum property)
        {
            return GetProperty(setName, property)?.Read(document);
        }

        /// <summary>
        /// Missing set gives an empty dictionary. Every item's value is added, including null for
        /// nodes that are absent. A duplicate name throws from Add.
        /// </summary>
        public Dictionary<string, string> ReadAllProperties(XmlDocument document, string setName)
        {
            var dictionary = new Dictionary<string, string>();
            var propertyList = GetSetItems(setName);
            if (propertyList != null)
                foreach (var item in propertyList)
                    dictionary.Add(item.Name, item.Read(document));
            return dictionary;
        }

        public void WriteProperty(XmlDocument document, string setName, PropertyEnum property, string propertyValue)
        {
            var formatProperty = GetProperty(setName, property);
            if (formatProperty != null)
                formatProperty.Write(document, propertyValue);
        }

        /// <summary>
        /// Only items whose name appears in propertiesValues are written. Extra keys are ignored
        /// and an unknown set writes nothing.
        /// </summary>
        public void WriteAllProperties(XmlDocument document, string setName,
            Dictionary<string, string> propertiesValues)
        {
            var itemList = GetSetItems(setName);
            if (itemList == null)
                return;

            foreach (var item in itemList)
                if (propertiesValues.TryGetValue(item.Name, out var propertyValue))
                    item.Write(document, propertyValue);
        }

        /// <summary>
        /// Enum names are lowercased before matching, so PropertyEnum.Code looks for an item named
        /// "code".
        /// </summary>
        public FormatProperty GetProperty(string setName, PropertyEnum property)
        {
            var propertyName = property.ToString().ToLower();
            return GetProperty(setName, propertyName);
        }

        /// <summary>
        /// FindLast means that when a set holds several items with the same name, the last one
        /// wins.
        /// </summary>
        public FormatProperty GetProperty(string setName, string propertyName)
        {
            return GetSetItems(setName)?.FindLast(p => p.Name == propertyName);
        }
    }
}

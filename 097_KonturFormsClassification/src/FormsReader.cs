/*
 * Builds classification forms from XML. ReadAll turns each variant element into a Form whose id
 * combines the ids of its variant, format and group levels, gathering attributes from all three.
 * It then links attachment forms to their main forms. ReadAllGf does the same for format elements
 * and their variant ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Kontur.FormsClassification.Core.FormatsProperties;
using Kontur.FormsClassification.Tools;

namespace Kontur.FormsClassification
{
    public static class FormsReader
    {
        public static Dictionary<int, Form> ReadAll(XmlDocument classificationXml, IFormatPropertiesInternal formatProperties)
        {
            var formsTable = new Dictionary<int, Form>();
            var variants = classificationXml.SelectNodes("//variant") ?? throw new Exception("Invalid XML");
            foreach (XmlElement node in variants)
            {
                int id;
                var attributes = new DynamicFormsAttributes();
                var formatAttributes = new DynamicFormsAttributes();
                // Variant attributes are read first and Add keeps the first value, so a variant's
                // attribute overrides the same name on its format or group. A node without a
                // numeric id on any of the three levels is skipped.
                if (!ReadNode(node, out int variantId, attributes, formatAttributes, "variant") ||
                    !ReadNode(node, out int formatId, attributes, formatAttributes, "format") ||
                    !ReadNode(node, out int groupId, attributes, formatAttributes, "group"))
                    continue;
                id = IdHelperCore.GetId(groupId, formatId, variantId);

                // ReSharper disable once AccessToModifiedClosure
                Func<Dictionary<string, string>> getPropertiesFunc = () => formatProperties.GetBindedProperties(id, attributes) ?? new Dictionary<string, string>();
                // The loader runs only on a lookup of a missing attribute. Because id is declared
                // inside the loop, each lambda sees its own form's id, and a null result becomes
                // an empty dictionary.
                attributes.AddRangeLazy(getPropertiesFunc);
                formsTable[id] = new Form(id, attributes, formatAttributes);
            }
            SetAttachments(formsTable);
            return formsTable;
        }

        private static void SetAttachments(Dictionary<int, Form> formsTable)
        {
            // attachmentFor holds the id of the main form. A non-numeric value makes int.Parse
            // throw, and an id missing from the table throws KeyNotFoundException.
            var forms = from f in formsTable.Values
                        where f.Properties.ContainsKey("attachmentFor")
                        group f by int.Parse(f.Properties["attachmentFor"] ?? throw new Exception("InvalidState"));

            // Replaces each main form with a copy that carries its attachments, so references
            // taken earlier point to the form without them.
            foreach (var initialForm in forms)
                formsTable[initialForm.Key] = formsTable[initialForm.Key].WithAttachments(initialForm.ToList());
        }
        /// <summary>
        /// Чтение формато-групп
        /// </summary>
        public static Dictionary<int, Form> ReadAllGf(XmlDocument classificationXml)
        {
            var formats = new Dictionary<int, Form>();
            var formatTables = classificationXml.SelectNodes("//format") ?? throw new Exception("Invalid XML");
            foreach (XmlElement node in formatTables)
            {
                var attributes = new DynamicFormsAttributes();
                var formatAttributes = new DynamicFormsAttributes();
                if (!ReadNode(node, out int formatId, attributes, formatAttributes, "format") ||
                    !ReadNode(node, out int groupId, attributes, formatAttributes, "group"))
                    continue;

                var parentId = IdHelperCore.GetId(groupId, formatId);
                var variants = new List<int>();
                foreach (XmlElement variant in node.SelectNodes("variant") ?? throw new Exception("Invalid XML"))
                {
                    if (int.TryParse(variant.GetAttribute("id"), out var id))
                    {
                        // Variant ids are added to the format id to give full ids, and non-numeric
                        // ids are skipped.
                        id += parentId;
                        variants.Add(id);
                    }
                }

                formats[parentId] = new Form(parentId, attributes, formatAttributes, variants, null);
            }
            return formats;
        }

        /// <summary>
        /// Walks up from the element, itself included, to the nearest element with the requested
        /// name; reaching a non-element parent such as the document means failure. Attributes are
        /// added before the id check, even when that check then fails.
        /// </summary>
        private static bool ReadNode(XmlElement element, out int id, DynamicFormsAttributes attributes, DynamicFormsAttributes formatAttributes, string nodeName)
        {
            id = 0;
            if (element == null)
                return false;

            //Получаем нужный нам родительский элемент
            while (element.LocalName != nodeName)
            {
                if (!(element.ParentNode is XmlElement parent))
                    return false;
                element = parent;
            }
            foreach (XmlAttribute att in element.Attributes)
            {
                // Names in the "format-properties" namespace or in no namespace stay bare; others
                // get the namespace URI prefixed, so attribute readers in namespace "resolving"
                // becomes "resolving:readers".
                var formatProperty = att.NamespaceURI == "format-properties" || att.NamespaceURI == string.Empty;
                //к имени аттрибута приписываем, если не пустой namespace
                var name =  formatProperty ? att.LocalName : att.NamespaceURI + ":" + att.LocalName;
                var attributeName = string.Intern(name);
                var attributeValue = string.Intern(att.Value);
                // Only format-properties attributes also go into the format set, while every
                // attribute goes into the general set.
                if (att.NamespaceURI == "format-properties")
                    formatAttributes.Add(attributeName, attributeValue);
                attributes.Add(attributeName, attributeValue);
            }
            //нет атрибута id или он нечитаем
            if (!int.TryParse(element.GetAttribute("id"), out id))
                return false;
            return true;
        }
    }
}

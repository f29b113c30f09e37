/*
 * Turns a document of type T into XML and back. A subclass supplies the root element name and a
 * map from field names to delegates, usually the protected serializer methods. Serialize reads
 * each field from the document by reflection and lets its delegate append a child element under
 * the root. Deserialize(string) loads the text and passes it to the subclass's
 * Deserialize(XmlDocument), which reads fields back with the static deserializers. Those find
 * child elements by tag name. All dates are written and read as yyyy-MM-dd in invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using Kontur.FormsClassification;

namespace TelnoVik.Formats
{
    /// <summary>
    /// Writes one field of a document as a child element of the document's root element.
    /// </summary>
    public delegate void SerializeDelegate(XmlElement targetDocument, string fieldName, object fieldValue);

    /// <summary>
    /// Serializes a document to XML: a root element named DocumentType with one child element a field.
    /// A field is read from the document's property of the same name (case ignored); a missing property or
    /// a null value writes nothing. Deserialize reads the fields back.
    /// </summary>
    public abstract class AbstractDocumentSerializer<T>
        where T : class
    {
        private const string DateFormat = "yyyy-MM-dd";

        protected abstract string DocumentType { get; }

        protected abstract Dictionary<string, SerializeDelegate> GetSerializers();

        public abstract T Deserialize(XmlDocument document);

        public XmlDocument Serialize(T document)
        {
            if (document == null)
                throw new ArgumentNullException(nameof(document));
            var result = new XmlDocument();
            var root = result.CreateElement(DocumentType);
            result.AppendChild(root);
            foreach (var serializer in GetSerializers())
            {
                // The lookup ignores case, so the key "taxpayer" finds a property TaxPayer. With
                // no matching property the value is null, and the delegate is still called.
                var property = typeof(T).GetProperty(serializer.Key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                var value = property?.GetValue(document, null);
                // The key becomes the element name, so it must be a valid XML name, and
                // deserializers must look it up with the same spelling.
                serializer.Value(root, serializer.Key, value);
            }
            return result;
        }

        public T Deserialize(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            return Deserialize(document);
        }

        #region serializers

        protected void StringSerialize(XmlElement targetDocument, string fieldName, object fieldValue)
        {
            if (fieldValue == null)
                return;
            // Invariant conversion writes a decimal 1.5 as "1.5" whatever the current culture.
            AppendElement(targetDocument, fieldName).InnerText = Convert.ToString(fieldValue, CultureInfo.InvariantCulture);
        }

        protected void IntSerialize(XmlElement targetDocument, string fieldName, object fieldValue)
        {
            if (fieldValue == null)
                return;
            // The check needs a boxed int. A nullable int that has a value boxes to int and
            // passes, but a long throws.
            if (!(fieldValue is int))
                throw new ApplicationException("Несоответсвие типа сериализуемого объекта типу сериализатора.");
            AppendElement(targetDocument, fieldName).InnerText = ((int)fieldValue).ToString(CultureInfo.InvariantCulture);
        }

        protected void DatePeriodSerialize(XmlElement targetDocument, string fieldName, object fieldValue)
        {
            if (fieldValue == null)
                return;
            if (!(fieldValue is DatePeriod period))
                throw new ApplicationException("Несоответсвие типа сериализуемого объекта типу сериализатора.");
            var element = AppendElement(targetDocument, fieldName);
            // Both bounds go into attributes rather than text. DatePeriodDeserialize reads them
            // back with the same format.
            element.SetAttribute("begin", period.Begin.ToString(DateFormat, CultureInfo.InvariantCulture));
            element.SetAttribute("end", period.End.ToString(DateFormat, CultureInfo.InvariantCulture));
        }

        protected void TaxPayerSerialize(XmlElement targetDocument, string fieldName, object fieldValue)
        {
            if (fieldValue == null)
                return;
            if (!(fieldValue is TaxPayer taxPayer))
                throw new ApplicationException("Несоответсвие типа сериализуемого объекта типу сериализатора.");
            var element = AppendElement(targetDocument, fieldName);
            SetAttributeIfNotNull(element, "inn", taxPayer.Inn);
            SetAttributeIfNotNull(element, "kpp", taxPayer.Kpp);
            SetAttributeIfNotNull(element, "fio", taxPayer.Fio);
            // The full name is the element text, while the other parts are attributes that are
            // left out when null.
            if (taxPayer.FullName != null)
                element.InnerText = taxPayer.FullName;
        }

        protected void SerializeAdditionalProperties(XmlElement targetDocument, string fieldName, object fieldValue)
        {
            if (fieldValue == null)
                return;
            if (!(fieldValue is IEnumerable<PropEntry> entries))
                throw new ApplicationException("Несоответсвие типа сериализуемого объекта типу сериализатора.");
            var element = AppendElement(targetDocument, fieldName);
            foreach (var entry in entries)
            {
                // Each entry becomes a property child. A null value leaves out the value
                // attribute, so DeserializeAdditionalProperties reads it back as null rather than
                // "".
                var entryElement = targetDocument.OwnerDocument.CreateElement("property");
                entryElement.SetAttribute("key", entry.Key);
                SetAttributeIfNotNull(entryElement, "value", entry.Value);
                element.AppendChild(entryElement);
            }
        }

        #endregion

        #region deserializers

        protected static XmlElement FindXmlElementByTagName(XmlElement documentElement, string tagName)
        {
            // Only direct children are searched. The name must match exactly, case included, and
            // the first match wins.
            return documentElement.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.Name == tagName);
        }

        protected static string StringDeserialize(XmlElement documentElement, string fieldName)
        {
            return FindXmlElementByTagName(documentElement, fieldName)?.InnerText;
        }

        protected static int IntDeserialize(XmlElement documentElement, string fieldName)
        {
            var value = StringDeserialize(documentElement, fieldName);
            // A missing element and an empty one both give 0, so they cannot be told apart from a
            // stored zero.
            if (string.IsNullOrEmpty(value))
                return 0;
            try
            {
                return int.Parse(value, CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                throw new FormatException(string.Format("Ошибка при попытке распарсить поле '{0}'.", fieldName), e);
            }
        }

        protected static DatePeriod DatePeriodDeserialize(XmlElement documentElement, string fieldName)
        {
            var element = FindXmlElementByTagName(documentElement, fieldName);
            // A missing attribute reads as "", which ParseExact rejects. That failure, and the
            // DatePeriod constructor's error when begin is after end, both surface as a
            // FormatException naming the field.
            if (element == null)
                return null;
            try
            {
                return new DatePeriod(
                    DateTime.ParseExact(element.GetAttribute("begin"), DateFormat, CultureInfo.InvariantCulture),
                    DateTime.ParseExact(element.GetAttribute("end"), DateFormat, CultureInfo.InvariantCulture));
            }
            catch (Exception e)
            {
                throw new FormatException(string.Format("Ошибка при попытке распарсить поле '{0}'.", fieldName), e);
            }
        }

        protected static TaxPayer TaxPayerDeserialize(XmlElement documentElement, string fieldName)
        {
            var element = FindXmlElementByTagName(documentElement, fieldName);
            if (element == null)
                return null;
            // InnerText is "" when no full name was written, so that value comes back as an empty
            // string, while the absent attributes come back as null.
            return new TaxPayer(element.InnerText, GetAttributeOrNull(element, "inn"), GetAttributeOrNull(element, "kpp"), GetAttributeOrNull(element, "fio"));
        }

        protected static List<PropEntry> DeserializeAdditionalProperties(XmlElement documentElement, string fieldName)
        {
            var element = FindXmlElementByTagName(documentElement, fieldName);
            // A missing element gives an empty list, never null.
            if (element == null)
                return new List<PropEntry>();
            return element.ChildNodes.OfType<XmlElement>()
                .Select(e => new PropEntry(e.GetAttribute("key"), GetAttributeOrNull(e, "value")))
                .ToList();
        }

        #endregion

        private static XmlElement AppendElement(XmlElement targetDocument, string fieldName)
        {
            // The element must be created by the root's owner document, or AppendChild would
            // reject it.
            var element = targetDocument.OwnerDocument.CreateElement(fieldName);
            targetDocument.AppendChild(element);
            return element;
        }

        private static void SetAttributeIfNotNull(XmlElement element, string name, string value)
        {
            if (value != null)
                element.SetAttribute(name, value);
        }

        /// <summary>
        /// GetAttribute alone returns "" for an absent attribute. HasAttribute keeps absent (null)
        /// apart from empty ("").
        /// </summary>
        private static string GetAttributeOrNull(XmlElement element, string name) => element.HasAttribute(name) ? element.GetAttribute(name) : null;
    }
}

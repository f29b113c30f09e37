/*
 * Holds a binding's properties as a name-to-value dictionary, where the properties-set and
 * conversions-set keys name the sets to use. Properties are built from XML, from two set names, or
 * from a ready dictionary. The two named accessors read those keys back and give null when a key
 * is absent.
 */
using System.Collections.Generic;
using System.Xml;

namespace Kontur.FormsClassification.FormatsProperties
{
    public class FormatBindingResult
    {
        private const string propertiesSet = "properties-set";
        private const string conversionSet = "conversions-set";

        public FormatBindingResult(XmlElement element)
        {
            Init(element);
        }

        public FormatBindingResult(string propertiesSetName, string conversionsSetName)
        {
            Init(propertiesSetName, conversionsSetName);
        }

        public FormatBindingResult(Dictionary<string, string> properties)
        {
            Properties = properties;
        }

        public string PropertiesSetName => GetNameOfSetOrNull(propertiesSet);

        public string ConversionsSetName => GetNameOfSetOrNull(conversionSet);

        public Dictionary<string, string> Properties { get; private set; }

        protected void Init(XmlElement element)
        {
            Properties = new Dictionary<string, string>();

            // GetElementsByTagName matches the qualified name at any depth below the element.
            // Dictionary.Add throws if the same attribute name appears twice across these
            // elements.
            foreach (XmlElement bindingElement in element.GetElementsByTagName("fp:properties"))
                foreach (XmlAttribute attr in bindingElement.Attributes)
                    Properties.Add(string.Intern(attr.Name), string.Intern(attr.Value));

            var properties_set = string.Intern(element.GetAttribute(propertiesSet));
            var conversion_set = string.Intern(element.GetAttribute(conversionSet));
            // Explicit fp:properties values win over the element's own attributes. A missing
            // attribute still adds the key, with an empty string as its value.
            if (!Properties.ContainsKey(propertiesSet)) Properties.Add(propertiesSet, properties_set);
            if (!Properties.ContainsKey(conversionSet)) Properties.Add(conversionSet, conversion_set);
        }

        protected void Init(string propertiesSetName, string conversionsSetName)
        {
            Properties = new Dictionary<string, string>
            {
                {propertiesSet, propertiesSetName},
                {conversionSet, conversionsSetName}
            };
        }

        public string GetNameOfSetOrNull(string bindingName)
        {
            // Only the dictionary constructor can leave a key absent, since the other two paths
            // always add both set keys.
            if (!Properties.ContainsKey(bindingName))
                return null;

            return Properties[bindingName];
        }
    }
}

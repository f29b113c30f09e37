/*
 * Gives typed views of one XML type node's attributes, parsing flags and lengths again on every
 * property read. The dictionary reference comes from the ref attribute. Missing or unparsable
 * values fall back to false or 0, and the reference-related properties return an empty string when
 * there is no ref.
 */
namespace TelnoVik.LIT.DOM.FastChecker
{
    using System.Xml;

    public class TypeDescription
    {
        private readonly XmlAttributeCollection attributes;

        public TypeDescription(XmlNode xmlNode)
        {
            attributes = xmlNode.Attributes;
            Name = xmlNode.Name;
        }

        public bool CanBeEmpty => GetBoolValueOfAttribute("canBeEmpty");

        public int MaxLength => GetIntValueOfAttribute("maxLength");

        public int Length => GetIntValueOfAttribute("length");

        public int FractionalPartLength => GetIntValueOfAttribute("fractionalLength");

        public int IntegralPartLength => GetIntegralPartLength();

        public string DictionaryName => GetDictionaryName();

        public string KeyFieldName => GetKeyFieldName();

        public string Name { get; }

        /// <summary>
        /// A missing attribute, or text that bool.Parse rejects, gives false; bool.Parse accepts
        /// 'true' and 'false' in any case.
        /// </summary>
        private bool GetBoolValueOfAttribute(string name)
        {
            bool value;
            if (attributes[name] != null)
            {
                try
                {
                    value = bool.Parse(attributes[name].Value);
                }
                catch (System.FormatException)
                {
                    value = false;
                }
            }
            else return false;
            return value;
        }

        /// <summary>
        /// A missing attribute gives 0. Only FormatException is caught, so a value beyond the int
        /// range still throws OverflowException.
        /// </summary>
        private int GetIntValueOfAttribute(string name)
        {
            int value;

            if (attributes[name] != null)
            {
                try
                {
                    value = int.Parse(attributes[name].Value);
                }
                catch (System.FormatException)
                {
                    value = 0;
                }
            }
            else return 0;
            return value;
        }

        /// <summary>
        /// With no fractional digits the whole maxLength is integral; otherwise one more position
        /// is taken off, so maxLength 10 and fractionalLength 2 give 7.
        /// </summary>
        private int GetIntegralPartLength()
        {
            if (GetIntValueOfAttribute("fractionalLength") == 0)
                return GetIntValueOfAttribute("maxLength");
            else
                return GetIntValueOfAttribute("maxLength") - GetIntValueOfAttribute("fractionalLength") - 1;
        }

        /// <summary>
        /// A key field name exists only for types with ref. It is then keyFieldName, or 'code' when
        /// that attribute is absent.
        /// </summary>
        private string GetKeyFieldName()
        {
            if (attributes["ref"] != null)
            {
                if (attributes["keyFieldName"] != null)
                    return attributes["keyFieldName"].Value;
                else 
                    return "code";
            }
            else return string.Empty;
        }

        private string GetDictionaryName()
        {
            if (attributes["ref"] != null)
                return attributes["ref"].Value;
            else 
                return string.Empty;
        }
    }
}

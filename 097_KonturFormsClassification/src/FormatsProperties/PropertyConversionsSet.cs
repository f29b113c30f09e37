/*
 * Maps between codes and values of form properties by looking them up inside named sets of
 * PropertyConversion items held by the base class. Each single-property lookup turns the
 * PropertyEnum into its lowercased name, fetches the set's items with GetSetItems and filters them
 * with MatchNameCode or MatchNameValue. When a set name is unknown, GetSetItems gives null, and
 * the null-conditional chains turn that into null, an empty list or a fallback rather than an
 * exception. Where only one result is wanted, FindLast makes the last matching item in the set
 * win.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Kontur.FormsClassification.FormatsProperties
{
    public class PropertyConversionsSet : SetOfExtendableSets<PropertyConversion>
    {
        public PropertyConversionsSet(XmlElement element) : base(element)
        {
        }
        
        public string GetValueForCode(string setName, PropertyEnum property, string propertyCode)
        {
            // Returns null both when the set is missing and when no conversion matches the code.
            return GetConversionForCode(setName, property, propertyCode)?.Value;
        }
        
        public List<string> GetValuesForCode(string setName, PropertyEnum property, string propertyCode)
        {
            var conversions = GetConversionsForCode(setName, property, propertyCode);
            // A missing set and a set with no match both give an empty list, never null.
            return conversions?.Select(c => c.Value).ToList() ?? new List<string>();
        }
        
        public string GetCodeForValue(string setName, PropertyEnum property, string propertyValue)
        {
            PropertyConversion result = GetConversionForValue(setName, property, propertyValue);
            if (result != null)
            {
                return result.Code;
            }

            return "0-0-0"; // Не определен
        }

        public List<string> GetCodesForValue(string setName, PropertyEnum property, string propertyValue)
        {
            var propertyConversions = GetSetItems(setName);
            var propertyName = property.ToString().ToLower();
            // Unlike GetCodeForValue, this returns every matching code in set order and has no
            // "0-0-0" fallback, so no match gives an empty list.
            return propertyConversions?.Where(c => c.MatchNameValue(propertyName, propertyValue)).Select(c => c.Code).ToList() ?? new List<string>();
        }

        public bool TryGetUserFriendlyDescriptionForPropertyValue(string setName, PropertyEnum property, string propertyValue, out string description)
        {
            var result = GetConversionForValue(setName, property, propertyValue);
            description = result == null ? string.Empty : result.UserFriendlyDescription;
            
            // False when nothing matched or when the matched description is null or empty;
            // description is string.Empty only in the no-match case.
            return !string.IsNullOrEmpty(description);
        }

        /// <summary>
        /// Keys of the pairs are compared as given, not lowercased as the PropertyEnum overloads
        /// do. The output has one entry per input pair, in input order, and a pair with no match
        /// passes its own code through: [("k","7")] with no matching conversion gives ["7"].
        /// </summary>
        public List<string> GetValuesForAllCodes(string setName, List<KeyValuePair<string, string>> propertiesCodes)
        {
            var properties = new List<string>();
            var propertiesConversions = GetSetItems(setName);
            foreach (var property in propertiesCodes)
            {
                var result = propertiesConversions?.FindLast(
                        c => c.MatchNameCode(property.Key, property.Value));
                properties.Add(result == null ? property.Value : result.Value);
            }

            return properties;
        }

        /// <summary>
        /// Mirrors GetValuesForAllCodes: a matched value is replaced by its code, and an unmatched
        /// value is copied to the output unchanged.
        /// </summary>
        public List<string> GetCodesForAllValues(string setName, List<KeyValuePair<string, string>> propertiesValues)
        {
            var properties = new List<string>();
            var propertiesConversions = GetSetItems(setName);
            foreach (var property in propertiesValues)
            {
                var result = propertiesConversions?.FindLast(
                        c => c.MatchNameValue(property.Key, property.Value));
                properties.Add(result == null ? property.Value : result.Code);
            }

            return properties;
        }

        private PropertyConversion GetConversionForCode(string setName, PropertyEnum property,
            string propertyCode)
        {
            var propertyConversions = GetSetItems(setName);
            var propertyName = property.ToString().ToLower();

            return propertyConversions?.FindLast(c => c.MatchNameCode(propertyName, propertyCode));
        }
        
        private List<PropertyConversion> GetConversionsForCode(string setName, PropertyEnum property, string propertyCode)
        {
            var propertyConversions = GetSetItems(setName);
            var propertyName = property.ToString().ToLower();

            return propertyConversions?.Where(c => c.MatchNameCode(propertyName, propertyCode)).ToList();
        }

        private PropertyConversion GetConversionForValue(string setName, PropertyEnum property,
            string propertyValue)
        {
            var propertyConversions = GetSetItems(setName);
            var propertyName = property.ToString().ToLower();

            return propertyConversions?.FindLast(c => c.MatchNameValue(propertyName, propertyValue));
        }
    }
}

using System;
using System.Collections.Generic;
using System.Xml;

namespace Kontur.FormsClassification.FormatsProperties
{
    public interface IFormatProperties
    {
        FormatPropertiesContainer FormatPropertiesContainer { get; }
        string GetPropertyPath(int gfv, PropertyEnum property);
        string GetPropertyPath(int gfv, string propertyName);
        string GetPropertyInnerPath(int gfv, PropertyEnum property);
        /// <summary>
        /// Codes and values map both ways. The plural forms return every match as a list, and the
        /// setName overloads take a set name instead of a gfv.
        /// </summary>
        string GetValueForPropertyCode(int gfv, PropertyEnum property, string propertyCode);
        string GetValueForPropertyCode(string setName, PropertyEnum property, string propertyCode);
        List<string> GetValuesForPropertyCode(int gfv, PropertyEnum property, string propertyCode);
        string GetCodeForPropertyValue(int gfv, PropertyEnum property, string propertyValue);
        List<string> GetCodesForPropertyValue(int gfv, PropertyEnum property, string propertyValue);
        string GetCodeForPropertyValue(string setName, PropertyEnum property, string propertyValue);
        TitleDescription GetTitleDescription(int gfv);
        List<SetItem> GetCustomSetItems(string dataBindingName, string setName);
        /// <summary>
        /// The caller's matchSetItem chooses one item from the list for the given identificator.
        /// </summary>
        SetItem GetCustomSetItem(string dataBindingName, string setName, string itemIdentificator, Func<List<SetItem>, string, SetItem> matchSetItem);
        Dictionary<string, string> GetBindedProperties(int gfv);
        /// <summary>
        /// Uses the Try pattern: returns a bool, and the description comes back through the out
        /// parameter.
        /// </summary>
        bool TryGetUserFriendlyDescriptionForPropertyValue(int gfv, PropertyEnum property, string propertyValue, out string userFriendlyDescription);
        string TryGetFormatNameForProperty(int gfv, PropertyEnum property);
        string GetFormatNameForProperty(int gfv, PropertyEnum property);
        /// <summary>
        /// Read and Write each come in a property form and a code form, for one item or for all;
        /// the All forms use string-to-string dictionaries.
        /// </summary>
        string ReadProperty(int gfv, XmlDocument document, PropertyEnum property);
        Dictionary<string, string> ReadAllProperties(int gfv, XmlDocument document);
        string ReadCode(int gfv, XmlDocument document, PropertyEnum property);
        Dictionary<string, string> ReadAllCodes(int gfv, XmlDocument document);
        void WriteProperty(int gfv, XmlDocument document, PropertyEnum property, string propertyValue);
        void WriteAllProperties(int gfv, XmlDocument document, Dictionary<string, string> propertiesValues);
        void WriteCode(int gfv, XmlDocument document, PropertyEnum property, string propertyCode);
        void WriteAllCodes(int gfv, XmlDocument document, Dictionary<string, string> propertiesCodes);
    }
}

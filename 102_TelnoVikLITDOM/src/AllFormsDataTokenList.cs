/*
 * Builds the requisite name-to-value table that DataTokenList serves, either from req elements
 * (name and value attributes) or from a ready map.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace TelnoVik.LIT.DOM
{
    public class AllFormsDataTokenList : DataTokenList
    {
        public AllFormsDataTokenList(XmlElement fileRequisitiesElement, XmlElement formRequisitiesElement)
        {
            // File requisites are upper-cased. Form requisites are added second, so a name present
            // in both keeps the form value, in its original case.
            foreach(XmlElement node in fileRequisitiesElement.SelectNodes("req"))
                tokenValues[node.GetAttribute("name")] = node.GetAttribute("value").ToUpper();
            foreach(XmlElement node in formRequisitiesElement.SelectNodes("req"))
                tokenValues[node.GetAttribute("name")] = node.GetAttribute("value");
        }

        public AllFormsDataTokenList(XmlElement formRequisitiesElement)
        {
            foreach(XmlElement node in formRequisitiesElement.SelectNodes("req"))
                tokenValues[node.GetAttribute("name")] = node.GetAttribute("value");
        }

        [System.Obsolete("Пользуйтесь Dictionary<string, string>")]
        public AllFormsDataTokenList(Hashtable requisitesHashtable)
        {
            // Every key and value must be a string, or the cast throws.
            tokenValues = requisitesHashtable.Cast<DictionaryEntry>().ToDictionary(e => (string)e.Key, e => (string)e.Value);
        }

        public AllFormsDataTokenList(Dictionary<string, string> requisites)
        {
            // The caller's dictionary is kept by reference, so later changes to it show through.
            tokenValues = requisites;
        }
    }
}

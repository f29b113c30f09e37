/*
 * Produces all-forms tokens. The requisites come first, in NodesOrder order. Then, when a form
 * element is given, one token follows per distinct field, sorted by ActivityAllForms order and
 * named through the names table. The constructor without a form element yields requisites only.
 */
using System.Collections;
using System.Xml;

namespace TelnoVik.LIT.DOM
{
    public class ScanerAllFormsData : CompoundScaner
    {
        public ScanerAllFormsData(NodesOrder nodesOrder, DataTokenList formsDataTokenList, XmlElement formElement, Hashtable names)
            : base(new IScaner[]
                {
                       new AllformsRequisitesScanner(formsDataTokenList, nodesOrder),
                       new ActivitiesScaner(formElement, names),
                })
        {
        }

        /// <summary>
        /// Marked as an error, so any call to it fails to compile.
        /// </summary>
        [System.Obsolete("Параметр names здесь не нужен", true)]
        public ScanerAllFormsData(NodesOrder nodesOrder, DataTokenList formsDataTokenList, Hashtable names)
            : this(nodesOrder, formsDataTokenList)
        {
        }

        public ScanerAllFormsData(NodesOrder nodesOrder, DataTokenList formsDataTokenList)
            : base(new IScaner[]
                {
                       new AllformsRequisitesScanner(formsDataTokenList, nodesOrder),
                })
        {
        }

        private class ActivitiesScaner : IScaner
        {
            private readonly Hashtable names;
            private SortedList activitiesList;
            private int currentActivityIndex;

            public ActivitiesScaner(XmlElement formElement, Hashtable names)
            {
                this.names = names;
                currentActivityIndex = 0;
                CreateActivities(formElement);
            }

            public Token NextToken()
            {
                // EOF is returned on every call after the last field.
                if(currentActivityIndex >= activitiesList.Count)
                    return Token.EOF;
                var activity = (ActivityAllForms) activitiesList.GetKey(currentActivityIndex);
                currentActivityIndex++;
                return new Token(GetActivityIOName(activity), activity.Value, new InnerDataErrorSourceBuilder());
            }

            private void CreateActivities(XmlElement formElement)
            {
                activitiesList = new SortedList();
                foreach(XmlElement node in formElement.SelectNodes("field"))
                {
                    var fieldCode = new ActivityAllForms(node.GetAttribute("code"), node.GetAttribute("value"));
                    // SortedList matches keys by CompareTo, so a field that repeats an earlier
                    // one's name, page and row number is skipped; the first value wins.
                    if(!activitiesList.Contains(fieldCode))
                        activitiesList.Add(fieldCode, null);
                }
            }

            private string GetActivityIOName(ActivityAllForms activity)
            {
                // A name with no entry in the table, or with a null entry, is used as is.
                if(names[activity.Name] == null)
                    return activity.Name;
                return (string)names[activity.Name];
            }
        }
    }
}

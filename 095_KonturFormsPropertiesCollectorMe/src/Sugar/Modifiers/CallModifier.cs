/*
 * Rewrites a childless call element into a var element.
 */
using System;
using System.Xml.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Sugar.Modifiers
{
    internal class CallModifier : IModifier
    {
        /// <summary>
        /// For example, &lt;call name="x"/&gt; becomes &lt;var name="x_ResultVariable"
        /// source="#self"/&gt;; an existing source is kept. A call with no name attribute throws a
        /// NullReferenceException.
        /// </summary>
        public void Modify(XElement root, XElement callElement)
        {
            callElement.Name = "var";
            callElement.Attribute("name").Value += "_ResultVariable";

            if (callElement.Attribute("source") == null)
                callElement.Add(new XAttribute("source", "#self"));
        }

        public bool IsSuitable(XElement element) =>
            element.Name.LocalName == "call" && !element.HasElements;
    }
}

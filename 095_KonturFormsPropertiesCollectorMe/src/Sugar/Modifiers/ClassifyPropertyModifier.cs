/*
 * Replaces each classifyProperty element with an external get_Item(string) call on a fixed
 * template that reads Properties of GetForm(gfv) on the classification plugin; the call's only
 * argument is a string constant holding the element's name attribute.
 */
using System.Xml.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Sugar.Modifiers
{
    internal class ClassifyPropertyModifier : IModifier
    {
        /// <summary>
        /// Template target for every replacement, parsed once in the static initializer rather than
        /// per element.
        /// </summary>
        private static readonly XElement properties = XElement.Parse(
@"
        <get source=""Properties"">
          <call method=""GetForm(int)"" mode=""external"">
            <parameters>
              <global name=""gfv"" />
            </parameters>
            <get source=""Classification"">
              <plugin name=""Kontur.FormsClassification.Core.IClassificationSnapshot, Kontur.FormsClassification.Core"" />
            </get>
          </call>
        </get>");

        public void Modify(XElement root, XElement element)
        {
            var constElement = ElementFactory.CreateConst(element.Attribute("name").Value, "string");
            var getter = ElementFactory.CreateCall("get_Item(string)", new[] { constElement }, properties);
            element.ReplaceWith(getter);
        }

        public bool IsSuitable(XElement element)
        {
            return element.Name.LocalName == "classifyProperty";
        }
    }
}

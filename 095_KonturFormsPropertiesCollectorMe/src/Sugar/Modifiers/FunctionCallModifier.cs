/*
 * Moves each functionCall element into the functions block among root's direct children, renaming
 * it to function and creating that block at the end of root when it is absent.
 */
using System.Linq;
using System.Xml.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Sugar.Modifiers
{
    internal class FunctionCallModifier : IModifier
    {
        public void Modify(XElement root, XElement functionCall)
        {
            var functions = root.Elements()
                .FirstOrDefault(x => x.Name.LocalName == "functions");
            if (functions == null)
            {
                functions = new XElement("functions");
                root.Add(functions);
            }

            // Detaching first leaves the function only in the block, not also at its original
            // place.
            functionCall.Remove();
            functionCall.Name = "function";
            functions.Add(functionCall);
        }

        public bool IsSuitable(XElement element)
        {
            return element.Name.LocalName == "functionCall";
        }
    }
}

/*
 * Turns a regexCall definition into one variable holding a regex match and rewrites every call
 * element with the same name to read that variable. The variable MatchResult_<name> is a choose
 * that calls Match(string) on a regex built from the pattern attribute. The definition's single
 * child is the input, and the call runs only when that child differs from stringNull. Each call
 * then reads Success when its source is '#success', and otherwise the Value of the group its
 * source names.
 */
using System.Linq;
using System.Xml.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Sugar.Modifiers
{
    internal class RegexCallModifier : IModifier
    {
        public void Modify(XElement root, XElement regexCallElement)
        {
            var regexCallName = regexCallElement.Attribute("name").Value;
            var pattern = regexCallElement.Attribute("pattern").Value;
            var regex = new XElement("regex", new XAttribute("pattern", pattern));

            // The definition must have exactly one child, since Single throws otherwise;
            // IsSuitable already requires at least one.
            var source = regexCallElement.Elements().Single();
            var stringNull = ElementFactory.CreateStringNull();
            var matchCall = ElementFactory.CreateCall("Match(string)",
                new[] { regexCallElement.Elements().Single() },
                regex);

            var matchAssigningSection = new XElement("choose",
                new XElement("if", new XElement("not", new XElement("eq", source, stringNull))),
                new XElement("then", matchCall));

            var variableName = "MatchResult_" + regexCallName;
            // The variable is registered before the definition is detached, and even when no call
            // refers to it.
            ElementFactory.AddVariable(root, variableName, matchAssigningSection);

            regexCallElement.Remove();

            var matchCalls = root.Descendants()
                .Where(x => x.Name.LocalName == "call")
                .Where(x => x.Attribute("name")?.Value == regexCallName)
                .ToList();

            var getCall = new XElement("var", new XAttribute("name", variableName));
            foreach (var matchCall1 in matchCalls)
            {
                // Every referring call must carry a source attribute, because reading Value of a
                // missing one throws.
                var sourceValue = matchCall1.Attribute("source").Value;
                if (sourceValue == "#success")
                {
                    var call = ElementFactory.CreateGet("Success", getCall);
                    matchCall1.ReplaceWith(call);
                }
                else
                {
                    // Example: source 'num' yields get Value over get_Item('num') on get Groups of
                    // the variable.
                    var call = ElementFactory.CreateGet("Value",
                        ElementFactory.CreateCall("get_Item(string)",
                            new[] { ElementFactory.CreateConst(sourceValue, "string") },
                            ElementFactory.CreateGet("Groups", getCall)));
                    matchCall1.ReplaceWith(call);
                }
            }
        }

        public bool IsSuitable(XElement element)
        {
            return element.Name.LocalName == "regexCall" && element.HasElements;
        }
    }
}

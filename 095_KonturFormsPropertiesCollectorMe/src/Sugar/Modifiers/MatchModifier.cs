/*
 * Expands a match element into a guarded regex lookup. Match(string) is called on the first child,
 * with the second child as its argument. The result is a choose that yields something only when
 * the second child differs from the global stringNull. It then yields Success of the match when
 * source is '#success', and otherwise the Value of the group named by source.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Sugar.Modifiers
{
    internal class MatchModifier : IModifier
    {
        public void Modify(XElement root, XElement matchElement)
        {
            // Both checks throw InvalidOperationException before anything is changed, so a
            // malformed element is left in the tree untouched.
            if (matchElement.Attribute("source") == null)
                throw new InvalidOperationException("У элемента 'match' должен быть атрибут 'source'");
            if (matchElement.Elements().Count() != 2)
                throw new InvalidOperationException("У элмента 'match' должно быть 2 ребёнка");

            var nameOfGroupOrSuccess = matchElement.Attribute("source").Value;
            var sourceElement = matchElement.Elements().ElementAt(0);
            var patternElement = matchElement.Elements().ElementAt(1);

            var stringNull = ElementFactory.CreateStringNull();

            var matchCall = ElementFactory.CreateCall(
                "Match(string)",
                new[] { patternElement },
                sourceElement);

            var matchSuccess = ElementFactory.CreateGet("Success", matchCall);
            // Example: source 'year' builds get Value over get_Item('year') on get Groups of the
            // match call.
            var matchGroup = ElementFactory.CreateGet("Value",
                ElementFactory.CreateCall("get_Item(string)",
                    new[]
                    {
                        ElementFactory.CreateConst(nameOfGroupOrSuccess, "string")
                    },

                    ElementFactory.CreateGet("Groups", matchCall)));

            var newElement = new XElement("choose",
                new XElement("if", new XElement("not", new XElement("eq", patternElement, stringNull))),
                new XElement("then",
                    nameOfGroupOrSuccess == "#success"
                        ? matchSuccess
                        : matchGroup));

            matchElement.ReplaceWith(newElement);
        }

        public bool IsSuitable(XElement element)
        {
            return element.Name.LocalName == "match";
        }
    }
}

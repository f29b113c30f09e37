/*
 * Builds a calculated variable from a 'variable' element that has no 'match' or 'select' attribute
 * and exactly one child element. The element is checked with IsSuitable first, then the 'name'
 * attribute is checked. The single child is turned into an operation by the operation factory and
 * paired with the name.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers
{
    internal class CalculatedVariableInfoParser : ICalculatedVariableInfoParser
    {
        private readonly IOperationParserFactory operationFactory;

        public CalculatedVariableInfoParser(IOperationParserFactory operationFactory)
        {
            this.operationFactory = operationFactory;
        }

        public ICalculatedVariableInfo Parse(XElement element)
        {
            // Parse re-runs IsSuitable itself, so callers that skip the check still get an
            // InvalidOperationException instead of a half-built result.
            if (!IsSuitable(element))
                throw new InvalidOperationException("Для описания вычисляемых переменных у " +
                                                    "элемента 'variable' не должно быть атрибутов 'match' и 'select' " +
                                                    "и должен быть один ребенок");
            var name = element.Attribute("name")?.Value;
            if (name == null)
                throw new InvalidOperationException("У элемента 'variable' должен быть атрибут 'name'");

            // Single cannot fail here, because IsSuitable has already ensured exactly one child
            // element.
            var operation = operationFactory.Create(element.Elements().Single());
            return new CalculatedVariableInfo(name, operation);
        }

        public bool IsSuitable(XElement element)
        {
            return element.Name.LocalName == "variable"
                   && element.Attribute("select") == null
                   && element.Attribute("match") == null
                   && element.Elements().Count() == 1;
        }
    }
}

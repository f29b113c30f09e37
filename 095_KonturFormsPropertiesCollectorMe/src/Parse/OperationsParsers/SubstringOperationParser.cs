/*
 * Parses a 'substring' XML element into a SubstringOperation built from three named wrapper
 * children, 'start', 'len' and 'target'. Wrappers are found by local name, so their order in the
 * XML is free. Each must hold exactly one operation element, which the shared factory parses.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers
{
    internal class SubstringOperationParser : BaseOperationParser
    {
        public SubstringOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("substring", operationFactory, antlrProcessor)
        {
        }

        public override IOperation Create(XElement element)
        {
            XElement startTag = element.Elements().FirstOrDefault(el => el.Name.LocalName == "start");
            XElement lenTag = element.Elements().FirstOrDefault(el => el.Name.LocalName == "len");
            XElement targetTag = element.Elements().FirstOrDefault(el => el.Name.LocalName == "target");
            // Requiring exactly three children and all three names excludes duplicates. For
            // example, 'start', 'start' and 'target' make three children but lack 'len', so the
            // call throws.
            if (element.Elements().Count() != 3 || startTag == null || lenTag == null || targetTag == null)
                throw new InvalidOperationException(
                    "Элемент 'substring' должен иметь 3-х детей: 'start', 'len' и 'target'");
            // Each wrapper must contain exactly one inner element, so the Single calls below never
            // face zero or several.
            if (startTag.Elements().Count() != 1 || lenTag.Elements().Count() != 1 ||
                targetTag.Elements().Count() != 1)
                throw new InvalidOperationException("Все дети элемента 'substring' должны иметь одного ребенка");

            // Arguments always go in the order start, length, target, whatever order the wrappers
            // have in the XML.
            return new SubstringOperation(operationFactory.Create(startTag.Elements().Single()),
                                          operationFactory.Create(lenTag.Elements().Single()),
                                          operationFactory.Create(targetTag.Elements().Single()));
        }
    }
}

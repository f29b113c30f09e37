/*
 * Parses a 'replace' XML element into a ReplaceOperation built from three named wrapper children,
 * 'target', 'oldValue' and 'newValue'. Wrappers are found by local name, so their order in the XML
 * does not matter. Each wrapper must contain exactly one operation element, which the shared
 * factory parses. The results are handed to the constructor in the order target, old value, new
 * value.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers
{
    internal class ReplaceOperationParser : BaseOperationParser
    {
        public ReplaceOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("replace", operationFactory, antlrProcessor)
        {
        }

        public override IOperation Create(XElement element)
        {
            XElement targetTag = element.Elements().FirstOrDefault(el => el.Name.LocalName == "target");
            XElement oldValueTag = element.Elements().FirstOrDefault(el => el.Name.LocalName == "oldValue");
            XElement newValueTag = element.Elements().FirstOrDefault(el => el.Name.LocalName == "newValue");
            // A count of exactly three together with all three names being present excludes
            // duplicate or stray wrappers. For example, 'target', 'target' and 'oldValue' make
            // three children but have no 'newValue', so the call throws.
            if (element.Elements().Count() != 3 || oldValueTag == null || newValueTag == null || targetTag == null)
                throw new InvalidOperationException(
                    "Элемент 'replace' должен иметь 3-х детей: 'target', 'oldValue' и 'newValue'");
            // Wrappers with zero or several inner elements are rejected here, so each Single call
            // below finds one element.
            if (oldValueTag.Elements().Count() != 1 || newValueTag.Elements().Count() != 1 ||
                targetTag.Elements().Count() != 1)
                throw new InvalidOperationException("Все дети элемента 'replace' должны иметь одного ребенка");

            return new ReplaceOperation(operationFactory.Create(targetTag.Elements().Single()),
                                        operationFactory.Create(oldValueTag.Elements().Single()),
                                        operationFactory.Create(newValueTag.Elements().Single()));
        }
    }
}

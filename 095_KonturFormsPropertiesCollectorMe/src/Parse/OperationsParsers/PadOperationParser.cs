/*
 * Parses a 'pad' XML element into a PadOperation built from three named wrapper children,
 * 'totalWidth', 'paddingChar' and 'target'. Each wrapper holds exactly one operation element,
 * which the shared factory parses. The wrappers are found by local name, so their order in the XML
 * does not matter. An optional 'kind' attribute picks the side, and the value type is always
 * passed as ValueType.String.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;
using ValueType = Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary.ValueType;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers
{
    internal class PadOperationParser : BaseOperationParser
    {
        public PadOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("pad", operationFactory, antlrProcessor)
        {
        }

        public override IOperation Create(XElement element)
        {
            // Despite its name, kindTag holds the 'totalWidth' wrapper, not the 'kind' attribute
            // read further down.
            XElement kindTag = element.Elements().FirstOrDefault(el => el.Name.LocalName == "totalWidth");
            XElement paddingCharTag = element.Elements().FirstOrDefault(el => el.Name.LocalName == "paddingChar");
            XElement targetTag = element.Elements().FirstOrDefault(el => el.Name.LocalName == "target");
            // Requiring exactly three children and all three names rules out duplicates and
            // extras. For example, 'target', 'target' and 'totalWidth' make three children but
            // leave no 'paddingChar', so the call throws.
            if (element.Elements().Count() != 3 || kindTag == null || paddingCharTag == null || targetTag == null)
                throw new InvalidOperationException(
                    "Элемент 'pad' должен иметь 3-х детей: 'totalWidth', 'paddingChar' и 'target'");
            // A wrapper with zero or several inner elements is rejected here, so the Single calls
            // below each find one element.
            if (kindTag.Elements().Count() != 1 || paddingCharTag.Elements().Count() != 1 ||
                targetTag.Elements().Count() != 1)
                throw new InvalidOperationException("Все дети элемента 'pad' должны иметь одного ребенка");

            // Only the exact, case-sensitive value 'right' selects Right. A missing attribute,
            // 'Right' or any other text falls back to Left.
            var padKind = element.Attribute("kind")?.Value;
            return new PadOperation(operationFactory.Create(kindTag.Elements().Single()),
                                    operationFactory.Create(paddingCharTag.Elements().Single()),
                                    operationFactory.Create(targetTag.Elements().Single()), ValueType.String,
                                    padKind == "right"
                                        ? PadOperationKind.Right
                                        : PadOperationKind.Left);
        }
    }
}

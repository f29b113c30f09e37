/*
 * Parses a 'normalize' XML element that has exactly one child into a NormalizeOperation, which
 * wraps the operation the shared factory builds from that child.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers
{
    internal class NormalizeOperationParser : BaseOperationParser
    {
        public NormalizeOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("normalize", operationFactory, antlrProcessor)
        {
        }

        public override IOperation Create(XElement element)
        {
            if (element.Elements().Count() != 1)
            {
                // The message uses the element's actual name, including any namespace, instead of
                // a fixed tag text.
                throw new InvalidOperationException($"У элемента '{element.Name}' должен быть один ребёнок");
            }
            // The count check above guarantees that Single finds exactly one child and does not
            // throw.
            XElement firstElement = element.Elements().Single();
            return new NormalizeOperation(operationFactory.Create(firstElement));
        }
    }
}

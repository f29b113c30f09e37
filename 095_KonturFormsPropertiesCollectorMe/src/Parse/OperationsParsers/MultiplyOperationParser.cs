/*
 * Parses a 'multiply' XML element into a MultiplyOperation whose operands are all of its child
 * elements, each parsed by the shared factory in document order.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers
{
    internal class MultiplyOperationParser : BaseOperationParser
    {
        public MultiplyOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("multiply", operationFactory, antlrProcessor)
        {
        }

        public override IOperation Create(XElement element)
        {
            // Together these two checks require at least two children. HasElements catches none
            // and the count test catches exactly one; two or more pass.
            if (!element.HasElements)
                throw new InvalidOperationException("У элемента 'multiply' отсутствуют дети");
            if (element.Elements().Count() == 1)
                throw new InvalidOperationException("У элемента 'multiply' один ребенок");
            // ToList parses every child immediately, so an invalid nested element fails here
            // during parsing.
            return new MultiplyOperation(element.Elements().Select(element1 => operationFactory.Create(element1))
                                                .ToList());
        }
    }
}

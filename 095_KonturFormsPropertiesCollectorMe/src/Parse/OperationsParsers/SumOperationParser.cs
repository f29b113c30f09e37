/*
 * Parses a 'sum' XML element into a SumOperation whose operands are all of its child elements,
 * each parsed by the shared factory and kept in document order.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers
{
    internal class SumOperationParser : BaseOperationParser
    {
        public SumOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("sum", operationFactory, antlrProcessor)
        {
        }

        public override IOperation Create(XElement element)
        {
            // Together these checks require two or more children: HasElements rejects none and the
            // count test rejects exactly one.
            if (!element.HasElements)
                throw new InvalidOperationException("У элемента 'sum' отсутствуют дети");
            if (element.Elements().Count() == 1)
                throw new InvalidOperationException("У элемента 'sum' один ребенок");
            // ToList parses every child now, so a bad nested element throws during this call.
            return new SumOperation(element.Elements().Select(element1 => operationFactory.Create(element1)).ToList());
        }
    }
}

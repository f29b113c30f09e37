/*
 * Turns an 'and' element into an AndOperation. Each child element is passed back through the
 * operation factory, so any registered operation can be nested inside it as an operand.
 */
using System;
using System.Linq;
using System.Xml.Linq;

using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers
{
    internal class AndOperationParser : BaseOperationParser
    {
        public AndOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor) : base("and", operationFactory, antlrProcessor) {}

        public override IOperation Create(XElement element)
        {
            // An element with no children is rejected here and one with a single child just below,
            // so an AndOperation always gets at least two operands.
            if (!element.HasElements)
            {
                throw new InvalidOperationException("У элемента 'and' отсутствуют дети");
            }
            if (element.Elements().Count() == 1)
            {
                throw new InvalidOperationException("У элемента 'and' один ребенок");
            }
            return new AndOperation(element.Elements().Select(element1 => operationFactory.Create(element1)).ToList());
        }
    }
}

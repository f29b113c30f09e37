/*
 * Parses an 'or' XML element into an OrOperation whose operands are every child element, parsed in
 * document order by the shared factory.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers
{
    internal class OrOperationParser : BaseOperationParser
    {
        public OrOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("or", operationFactory, antlrProcessor)
        {
        }

        public override IOperation Create(XElement element)
        {
            // These two checks together demand at least two children. HasElements rejects none and
            // the count test rejects exactly one; any number from two upward is accepted.
            if (!element.HasElements)
                throw new InvalidOperationException("У элемента 'or' отсутствуют дети");
            if (element.Elements().Count() == 1)
                throw new InvalidOperationException("У элемента 'or' один ребенок");
            // ToList parses each child right away, so a malformed nested operation throws during
            // this call.
            return new OrOperation(element.Elements().Select(element1 => operationFactory.Create(element1))
                                          .ToList());
        }
    }
}

/*
 * Parses a 'not' XML element with exactly one child into a NotOperation over that child's
 * operation, which the shared factory parses.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers
{
    internal class NotOperationParser : BaseOperationParser
    {
        public NotOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("not", operationFactory, antlrProcessor)
        {
        }

        public override IOperation Create(XElement element)
        {
            // Zero or several children are rejected before anything is parsed, so Single below
            // only ever sees one element.
            if (element.Elements().Count() != 1)
            {
                throw new InvalidOperationException("У элемента 'not' должен быть один ребёнок");
            }
            XElement firstElement = element.Elements().Single();
            return new NotOperation(operationFactory.Create(firstElement));
        }
    }
}

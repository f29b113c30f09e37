/*
 * Parses a 'ticks' XML element that must have exactly one child into a TicksOperation, which wraps
 * the operation the shared factory builds from that child.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers
{
    internal class TicksOperationParser : BaseOperationParser
    {
        public TicksOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("ticks", operationFactory, antlrProcessor)
        {
        }

        public override IOperation Create(XElement element)
        {
            // With zero or several children this descriptive error is thrown, so Single below
            // always finds one element.
            if (element.Elements().Count() != 1)
                throw new InvalidOperationException("У элемента 'ticks' должен быть один ребенок");
            return new TicksOperation(operationFactory.Create(element.Elements().Single()));
        }
    }
}

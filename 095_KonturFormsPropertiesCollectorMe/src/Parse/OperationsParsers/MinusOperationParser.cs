/*
 * Parses a 'minus' XML element that must have exactly one child into a MinusOperation, which wraps
 * that child's parsed operation.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers
{
    internal class MinusOperationParser : BaseOperationParser
    {
        public MinusOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("minus", operationFactory, antlrProcessor)
        {
        }

        public override IOperation Create(XElement element)
        {
            // Checking the count first means Single below only ever sees one element. With zero or
            // several children the caller gets this descriptive error rather than a generic LINQ
            // one.
            if (element.Elements().Count() != 1)
                throw new InvalidOperationException("У элемента 'minus' должен быть один ребенок");
            return new MinusOperation(operationFactory.Create(element.Elements().Single()));
        }
    }
}

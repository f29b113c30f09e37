/*
 * Parses a 'calculateErrors' element into a CalculateErrorsOperation. Its attributes and children
 * are never read, so any content under the element is ignored.
 */
using System.Xml.Linq;

using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers
{
    internal class CalculateErrorsOperationParser : BaseOperationParser
    {
        public CalculateErrorsOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor) : base("calculateErrors", operationFactory, antlrProcessor) {}

        public override IOperation Create(XElement element)
        {
            // The operation takes no arguments, and a new instance is returned for each element.
            return new CalculateErrorsOperation();
        }
    }
}

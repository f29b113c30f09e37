using System;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers
{
    internal class LeOperationParser : BaseOperationParser
    {
        public LeOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("le", operationFactory, antlrProcessor)
        {
        }

        /// <summary>
        /// Builds an 'le' comparison from exactly two child elements; the first child becomes the
        /// left operand and the second the right, so swapping them reverses the comparison.
        /// </summary>
        public override IOperation Create(XElement element)
        {
            // Text nodes and attributes are not counted here, only element children, so whitespace
            // between tags never changes the count.
            if (element.Elements().Count() != 2)
            {
                throw new InvalidOperationException("У элемента 'le' должно быть 2 ребенка");
            }

            var firstElement = element.Elements().First();
            var secondElement = element.Elements().ElementAt(1);

            return new LeOperation(operationFactory.Create(firstElement), operationFactory.Create(secondElement));
        }
    }
}

/*
 * Parses a 'round' XML element that has exactly one child into a RoundOperation. It pairs the
 * child's parsed operation with a digit count read from the optional 'fractionalDigits' attribute.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers
{
    internal class RoundOperationParser : BaseOperationParser
    {
        public RoundOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("round", operationFactory, antlrProcessor)
        {
        }

        public override IOperation Create(XElement element)
        {
            if (element.Elements().Count() != 1)
                throw new InvalidOperationException("У элемента 'round' должен быть один ребенок");
            var fractionalDigitsString = element.Attribute("fractionalDigits")?.Value;
            int fractionalDigits;
            // A missing attribute means 0 digits. A present one must parse as an integer from 0 to
            // 28 inclusive: '2' gives 2, while '-1', '29' or '1.5' throw.
            if (fractionalDigitsString == null)
                fractionalDigits = 0;
            else if (!int.TryParse(fractionalDigitsString, out fractionalDigits) || fractionalDigits < 0 ||
                     fractionalDigits > 28)
                throw new InvalidOperationException(
                    "Аттрибут 'fractionalDigits' должен быть целым числом в диапазоне [0;28]");

            // The child count was checked first, so Single here receives exactly one element.
            return new RoundOperation(operationFactory.Create(element.Elements().Single()), fractionalDigits);
        }
    }
}

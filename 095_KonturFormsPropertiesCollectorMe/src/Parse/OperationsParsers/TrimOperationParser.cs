/*
 * Parses a 'trim' XML element with exactly one child into a TrimOperation. It passes along the
 * child's parsed operation and an optional array of characters taken from the 'chars' attribute.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers
{
    internal class TrimOperationParser : BaseOperationParser
    {
        public TrimOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("trim", operationFactory, antlrProcessor)
        {
        }

        public override IOperation Create(XElement element)
        {
            // The count check guarantees that Single below finds exactly one child.
            if (element.Elements().Count() != 1)
            {
                throw new InvalidOperationException("У элемента 'trim' должен быть один ребёнок");
            }
            XElement firstElement = element.Elements().Single();
            // Without a 'chars' attribute, chars stays null. Otherwise each character of the
            // attribute text becomes one array entry, so '0-' gives '0' and '-'; an empty
            // attribute gives an empty array rather than null.
            var charsString = element.Attribute("chars")?.Value;
            char[] chars = charsString?.ToCharArray();
            return new TrimOperation(operationFactory.Create(firstElement), chars);
        }
    }
}

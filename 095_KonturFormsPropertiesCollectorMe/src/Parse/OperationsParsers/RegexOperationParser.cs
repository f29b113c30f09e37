/*
 * Parses a leaf 'regex' XML element into a RegexOperation holding the text of its 'pattern'
 * attribute. The static CreateRegexOperation and IsSuitable let other code build and recognise
 * regex elements without an instance, and Create just delegates to CreateRegexOperation.
 */
using System;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers
{
    internal class RegexOperationParser : BaseOperationParser
    {
        public RegexOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("regex", operationFactory, antlrProcessor)
        {
        }

        public override IOperation Create(XElement element) => CreateRegexOperation(element);

        public static RegexOperation CreateRegexOperation(XElement element)
        {
            // Any child element is rejected; text content inside the element is not checked.
            if (element.HasElements)
                throw new InvalidOperationException("У элемента `regex` не должно быть детей");

            // The pattern is stored as written. It is not compiled here, so a malformed expression
            // still gets through parsing.
            var pattern = element.Attribute("pattern")?.Value;
            if (pattern == null)
                throw new InvalidOperationException("У элемента `regex` должен быть атрибут `pattern`");

            return new RegexOperation(pattern);
        }

        /// <summary>
        /// Checks the local name only, so a 'regex' element in any namespace qualifies, and
        /// attributes and children are not examined.
        /// </summary>
        public static bool IsSuitable(XElement element) => element.Name.LocalName == "regex";
    }
}

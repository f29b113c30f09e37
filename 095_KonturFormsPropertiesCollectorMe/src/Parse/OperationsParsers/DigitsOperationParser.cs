/*
 * Turns a digits element into a DigitsOperation. It checks that there is exactly one child, reads
 * the optional mode attribute and falls back to Total when it is absent. The child is built
 * through the shared operation factory, so nested elements are parsed recursively.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.Interoperability;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

using ValueType = Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary.ValueType;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers
{
    /// <summary>
    /// &lt;digits mode="integer|fraction|total"&gt;target&lt;/digits&gt;: the count of digits of a number
    /// (all of them by default).
    /// </summary>
    internal class DigitsOperationParser : BaseOperationParser
    {
        public DigitsOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("digits", operationFactory, antlrProcessor)
        {
        }

        public override IOperation Create(XElement element)
        {
            if (element.Elements().Count() != 1)
                throw new InvalidOperationException("У элемента 'digits' должен быть 1 ребенок");
            // A missing mode attribute means Total, and the ignoreCase flag of Enum.TryParse lets
            // "integer", "Fraction" and "TOTAL" all match their members.
            var modeName = element.Attribute("mode")?.Value ?? nameof(DigitsMode.Total);
            if (!Enum.TryParse(modeName, true, out DigitsMode mode))
                throw new InvalidOperationException($"Неизвестный режим '{modeName}' элемента 'digits'");
            // The count check above guarantees that Single() finds exactly one child element here.
            return new DigitsOperation(operationFactory.Create(element.Elements().Single()), mode);
        }
    }
}

/*
 * Parses a coalesce element into a CoalesceOperation. The element needs at least two operation
 * children. Each child goes back through the shared operation factory, and the resulting list
 * keeps document order.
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
    /// &lt;coalesce&gt;a b ...&lt;/coalesce&gt;: the first operand that is not null.
    /// </summary>
    internal class CoalesceOperationParser : BaseOperationParser
    {
        public CoalesceOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("coalesce", operationFactory, antlrProcessor)
        {
        }

        public override IOperation Create(XElement element)
        {
            // Only element children count. For example, a coalesce with one operand, or with text
            // and one element, throws.
            if (element.Elements().Count() < 2)
                throw new InvalidOperationException("У элемента 'coalesce' должно быть не меньше 2 детей");
            // Document order is kept, and it is the order that decides which operand counts as
            // first.
            return new CoalesceOperation(element.Elements().Select(operationFactory.Create).ToList());
        }
    }
}

/*
 * Builds an ExistsOperation from the required name attribute of an exists element. When some
 * enclosing element carries a match attribute, the operation also gets the path that the ANTLR
 * processor takes from that expression.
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
    /// &lt;exists name="var"/&gt;: whether the variable has a value, read in the nearest match.
    /// </summary>
    internal class ExistsOperationParser : BaseOperationParser
    {
        public ExistsOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("exists", operationFactory, antlrProcessor)
        {
        }

        public override IOperation Create(XElement element)
        {
            var name = element.Attribute("name")?.Value;
            if (name == null)
                throw new InvalidOperationException("У элемента 'exists' должен быть атрибут 'name'");
            // Ancestors() walks upward from the parent, so the closest enclosing match wins; in <a
            // match="X"><b match="Y"><exists/></b></a> the expression used is Y.
            var nearestMatch = element.Ancestors().FirstOrDefault(x => x.Attribute("match") != null)?.Attribute("match")?.Value;
            // With no enclosing match, the operation is built from the name alone and no
            // expression is processed.
            return nearestMatch == null
                ? new ExistsOperation(name)
                : new ExistsOperation(name, antlrProcessor.Process(nearestMatch).Path);
        }
    }
}

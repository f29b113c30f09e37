/*
 * Builds a GlobalOperation from the required name attribute of a global element and a value type.
 * The value type comes from the base class's GetValueType, with ValueType.Var handed in as the
 * fallback.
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
    /// &lt;global name="gfv"/&gt;: a value of the run, kept in its own type unless "type" is given.
    /// </summary>
    internal class GlobalOperationParser : BaseOperationParser
    {
        public GlobalOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("global", operationFactory, antlrProcessor)
        {
        }

        public override IOperation Create(XElement element)
        {
            var name = element.Attribute("name")?.Value;
            if (name == null)
                throw new InvalidOperationException("У элемента 'global' должен быть атрибут 'name'");
            // ValueType.Var is the default passed to GetValueType, used with the element that may
            // carry a type attribute.
            return new GlobalOperation(name, GetValueType(element, ValueType.Var));
        }
    }
}

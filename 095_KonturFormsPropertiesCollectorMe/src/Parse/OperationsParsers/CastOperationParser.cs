/*
 * Parses a cast element into a CastOperation. The base class is told the element name "cast". The
 * parser checks the element's shape, then hands its only child back to the shared operation
 * factory. Because of that hand-off, any kind of operation, nested to any depth, can be the value
 * being cast.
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
    /// &lt;cast type="..."&gt;target&lt;/cast&gt;: the target's value converted to the type.
    /// </summary>
    internal class CastOperationParser : BaseOperationParser
    {
        public CastOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("cast", operationFactory, antlrProcessor)
        {
        }

        public override IOperation Create(XElement element)
        {
            // Only the attribute's presence is checked here. Reading and validating its value
            // happens in GetValueType.
            if (element.Attribute("type") == null)
                throw new InvalidOperationException("У элемента 'cast' должен быть атрибут 'type'");
            // Elements() counts child elements only. For example, <cast type="decimal">12</cast>
            // has zero element children and throws.
            if (element.Elements().Count() != 1)
                throw new InvalidOperationException("У элемента 'cast' должен быть 1 ребенок");
            // The child is parsed before GetValueType reads the type, so an invalid child is
            // reported first.
            return new CastOperation(operationFactory.Create(element.Elements().Single()), GetValueType(element));
        }
    }
}

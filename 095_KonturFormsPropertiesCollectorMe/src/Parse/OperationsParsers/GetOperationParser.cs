/*
 * Builds a GetOperation from a get element. The required source attribute names the member to
 * read, and the single child element, parsed through the shared factory, gives the value it is
 * read from.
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
    /// &lt;get source="Member"&gt;target&lt;/get&gt;: a field or property of the target's value.
    /// </summary>
    internal class GetOperationParser : BaseOperationParser
    {
        public GetOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("get", operationFactory, antlrProcessor)
        {
        }

        public override IOperation Create(XElement element)
        {
            var source = element.Attribute("source")?.Value;
            // The attribute is checked before the children, so an element lacking both reports the
            // missing source.
            if (source == null)
                throw new InvalidOperationException("У элемента 'get' должен быть атрибут 'source'");
            if (element.Elements().Count() != 1)
                throw new InvalidOperationException("У элемента 'get' должен быть 1 ребенок");
            // The child is parsed before the operation is built, so an error in any nested element
            // comes out of this call.
            return new GetOperation(source, operationFactory.Create(element.Elements().Single()));
        }
    }
}

/*
 * Parses a leaf 'var' XML element into a VarOperation. It carries the required 'name', the value
 * type that GetValueType derives with Var as its second argument, the optional 'aggrFunc' text,
 * and a path. The path comes from the closest ancestor that has a 'match' attribute, processed by
 * the ANTLR processor; with no such ancestor, the path is an empty string.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers
{
    internal class VarOperationParser : BaseOperationParser
    {
        public VarOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("var", operationFactory, antlrProcessor)
        {
        }

        public override IOperation Create(XElement element)
        {
            // Any child element makes the element invalid; only attributes are read.
            if (element.HasElements)
                throw new InvalidOperationException("У элемента 'var' не должно быть детей");
            var name = element.Attribute("name")?.Value;
            if (name == null)
                throw new InvalidOperationException("У элемента 'var' должен быть атрибут 'name'");

            var valueType = GetValueType(element, Dto.Auxiliary.ValueType.Var);

            // Passed through as raw text, or as null when the attribute is absent.
            var innerAggrOp = element.Attribute("aggrFunc")?.Value;

            // Ancestors walks from the parent outward, so the innermost enclosing 'match' wins,
            // and the element's own attributes are never considered.
            var nearestMatch = element
                               .Ancestors()
                               .FirstOrDefault(x => x.Attribute("match")?.Value != null)?
                               .Attribute("match")?
                               .Value;

            if (nearestMatch == null)
                return new VarOperation(name, valueType, "", innerAggrOp);

            // Only the Path of the processed match is kept for the operation.
            var matchPath = antlrProcessor.Process(nearestMatch);
            return new VarOperation(name, valueType, matchPath.Path, innerAggrOp);
        }
    }
}

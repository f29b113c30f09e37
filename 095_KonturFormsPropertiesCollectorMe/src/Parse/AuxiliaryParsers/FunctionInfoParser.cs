/*
 * Reads a 'function' element into a FunctionInfo. The element must have a 'name' attribute and
 * exactly two children, 'parameters' and 'body', and the body must have exactly one child. Each
 * parameter child becomes a FunctionParameter with a name and a value type. The body's child is
 * turned into an operation by the shared operation factory.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;
using ValueType = Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary.ValueType;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers
{
    internal class FunctionInfoParser : IFunctionInfoParser
    {
        private readonly IOperationParserFactory operationFactory;

        public FunctionInfoParser(IOperationParserFactory operationFactory)
        {
            this.operationFactory = operationFactory;
        }

        public IFunctionInfo Parse(XElement element)
        {
            var name = element.Attribute("name")?.Value;
            if (name == null)
                throw new InvalidOperationException("У элемента 'function' должен присутствовать атрибут 'name'");

            // SingleOrDefault throws InvalidOperationException when two children share the name,
            // for example two 'body' elements, before the custom check below is reached.
            var parameters = element.Elements().SingleOrDefault(el => el.Name.LocalName == "parameters");
            var body = element.Elements().SingleOrDefault(el => el.Name.LocalName == "body");
            // The total-count check rejects any extra child, so an element with 'parameters',
            // 'body' and a third child fails even though both required parts are present.
            if (parameters == null || body == null || element.Elements().Count() != 2)
                throw new InvalidOperationException(
                    "У элемента 'function' должно быть ровно два ребёнка: 'parameters' и 'body'");
            if (body.Elements().Count() != 1)
                throw new InvalidOperationException("Тело function'a должно иметь одного ребенка");


            // Parameters are parsed in document order, and the function name is passed only so
            // error messages can say which function is at fault.
            var functionParameters = parameters.Elements().Select(el => ParseParameter(el, name)).ToArray();
            var bodyOperation = operationFactory.Create(body.Elements().Single());
            return new FunctionInfo(name, functionParameters, bodyOperation);
        }

        public bool IsSuitable(XElement element)
        {
            return element.Name.LocalName == "function";
        }

        private IFunctionParameter ParseParameter(XElement element, string callName)
        {
            var name = element.Attribute("name")?.Value;
            if (name == null)
                throw new InvalidOperationException($"У параметра 'function' {callName} " +
                                                    $"должен присутствовать атрибут 'name'");
            // A parameter with no type given defaults to Decimal, which differs from the String
            // default used for mix variables.
            var type = BaseOperationParser.GetValueType(element, ValueType.Decimal);
            return new FunctionParameter(name, type);
        }
    }
}

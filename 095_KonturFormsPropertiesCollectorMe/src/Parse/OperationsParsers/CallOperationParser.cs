/*
 * Builds call operations from a 'call' element, in one of two modes chosen by its 'mode'
 * attribute. Internal mode is the default when the attribute is missing. There the 'name'
 * attribute gives the function and every child element becomes an argument parsed through the
 * factory. Any other mode value takes the external path. In that path, 'method' is split by
 * MethodDescription into a class name and parameter descriptions, the first child wraps the
 * argument elements, and the second child is the object the method is called on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

// ReSharper disable AccessToDisposedClosure

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers
{
    internal class CallOperationParser : BaseOperationParser
    {
        public CallOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor) : base("call", operationFactory, antlrProcessor) {}

        public override IOperation Create(XElement element)
        {
            var mode = element.Attribute("mode")?.Value ?? "internal";
            var children = element.Elements().ToArray();
            // Only the exact value "internal" selects this branch, so mode="Internal" goes down
            // the external path.
            if (mode == "internal")
            {
                var funcName = element.Attribute("name")?.Value;
                if (funcName == null)
                {
                    throw new InvalidOperationException("У элемента 'call' должен быть атрибут 'name'");
                }
                var args = children.Select(el => operationFactory.Create(el)).ToList();
                return new CallOperation(funcName, args);
            }
            var methodName = element.Attribute("method")?.Value;
            if (methodName == null)
            {
                throw new InvalidOperationException("У элемента 'call' должен быть атрибут 'method' (mode=`external`)");
            }
            // External mode needs exactly two children: first an arguments wrapper whose own
            // children are the arguments, then the target object.
            if (children.Length != 2)
            {
                throw new InvalidOperationException("У элемента 'call' должно быть два ребенка (mode=`external`)");
            }
            var argsElement = children.First();
            var argsArray = argsElement.Elements().Select(el => operationFactory.Create(el)).ToList();
            var objectOperation = operationFactory.Create(children.ElementAt(1));
            (string className, List<ParameterDescription> descriptions) = MethodDescription.Parse(methodName);
            // The raw method string is passed along too, next to the class name and descriptions
            // parsed from it.
            return new ExternalCallOperation(className, descriptions, argsArray, objectOperation, methodName);
        }
    }
}

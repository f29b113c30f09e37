/*
 * Parses a choose element into a ChooseOperation built from a list of Conditions. ChooseParser
 * splits the element into (condition, body) pairs. A pair with no condition becomes a body-only
 * Condition, and every other pair becomes a condition-and-body Condition. Each part must wrap
 * exactly one operation, which goes back through the shared operation factory.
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
    /// &lt;choose&gt;&lt;if&gt;..&lt;/if&gt;&lt;then&gt;..&lt;/then&gt;...&lt;else&gt;..&lt;/else&gt;&lt;/choose&gt;: the value of the first
    /// branch whose condition holds. A choose of properties is a scope, not an operation.
    /// </summary>
    internal class ChooseOperationParser : BaseOperationParser
    {
        public ChooseOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("choose", operationFactory, antlrProcessor)
        {
        }

        public override IOperation Create(XElement element)
        {
            // Select keeps the pair order, so the list holds the branches in the order the pairs
            // come from ChooseParser.
            var conditions = ChooseParser.Parse(element)
                .Select(x => x.condition == null
                    ? new Condition(Single(x.body))
                    : new Condition(Single(x.condition), Single(x.body)))
                .ToList();
            return new ChooseOperation(conditions);
        }

        /// <summary>
        /// Unwraps a wrapper element such as if or then, which must hold exactly one element child.
        /// For example, a then with two children throws an error naming "then".
        /// </summary>
        private IOperation Single(XElement element)
        {
            if (element.Elements().Count() != 1)
                throw new InvalidOperationException($"У элемента '{element.Name.LocalName}' должен быть 1 ребенок");
            // Each unwrapped operation may itself be another choose, since the factory handles all
            // operation elements.
            return operationFactory.Create(element.Elements().Single());
        }
    }
}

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
    /// &lt;length&gt;target&lt;/length&gt;: the length of a string or the count of a json list.
    /// </summary>
    internal class LengthOperationParser : BaseOperationParser
    {
        public LengthOperationParser(IOperationParserFactory operationFactory, IAntlrProcessor antlrProcessor)
            : base("length", operationFactory, antlrProcessor)
        {
        }

        /// <summary>
        /// Builds a LengthOperation from a length element whose single child, parsed through the
        /// shared factory, supplies the value to measure.
        /// </summary>
        public override IOperation Create(XElement element)
        {
            // Zero or several children raise InvalidOperationException before anything is parsed,
            // which lets Single() below find exactly one element.
            if (element.Elements().Count() != 1)
                throw new InvalidOperationException("У элемента 'length' должен быть 1 ребенок");
            return new LengthOperation(operationFactory.Create(element.Elements().Single()));
        }
    }
}

/*
 * Parses a 'variable' element that has a 'match' attribute and child elements into a
 * MixVariableInfo. The match path goes through the ANTLR processor, which supplies the raw
 * variable infos, the path, the per-prefix filter infos and the function call infos. The single
 * child becomes an operation. Aggregation functions computed earlier are attached only to multiple
 * matches. Parse returns the raw infos separately from the mix variable, so the caller can
 * register both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;
using ValueType = Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary.ValueType;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers
{
    internal class MixVariableInfoParser : IMixVariableInfoParser
    {
        private readonly IAntlrProcessor antlrProcessor;
        private readonly IOperationParserFactory operationFactory;

        public MixVariableInfoParser(IAntlrProcessor antlrProcessor, IOperationParserFactory operationFactory)
        {
            this.antlrProcessor = antlrProcessor;
            this.operationFactory = operationFactory;
        }


        public (List<IRawVariableInfo> ComputingInfos, IMixVariableInfo MixVariableInfo)
            Parse(XElement element, List<(string aggrFunc, string match)> aggrFuncs)
        {
            if (!IsSuitable(element))
                throw new InvalidOperationException
                (
                    "Для описания сырых данных из xml у элемента 'variable' " +
                                                        "должен быть атрибут 'name', 'match' и 'select' " +
                                                        "и не должно быть детей"
                );
            var name = element.Attribute("name")?.Value;
            if (name == null)
                throw new InvalidOperationException("У элемента 'variable' должен быть атрибут 'name'");
            // IsSuitable has already ensured 'match' exists, so Value is read without a null
            // check.
            var match = element.Attribute("match").Value;

            var pathParseResult = antlrProcessor.Process(match);

            var rawVariableInfos = pathParseResult.RawVariableInfos;

            // Single throws if the element has more than one child; IsSuitable only ensures there
            // is at least one.
            var operation = operationFactory.Create(element.Elements().Single());

            // Aggregations are kept only when the match contains '*'; for a path such as "/a/b"
            // the list passed in is replaced by an empty one.
            var variableAggrFuncs = match.Contains("*") ? aggrFuncs : new List<(string aggrFunc, string match)>();

            // The value type defaults to String when the element does not specify one.
            var valueType = BaseOperationParser.GetValueType(element, ValueType.String);

            var mixVariableInfo = new MixVariableInfo(name, pathParseResult.Path, pathParseResult.PathPrefixToFilterInfo, false,
                variableAggrFuncs, pathParseResult.FunctionCallInfos, operation, valueType, null);
            return (rawVariableInfos, mixVariableInfo);
        }

        public bool IsSuitable(XElement element)
        {
            return element.Name.LocalName == "variable"
                   && element.Attribute("match") != null
                   && element.HasElements;
        }
    }
}

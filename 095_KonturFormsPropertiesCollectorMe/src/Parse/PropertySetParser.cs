/*
 * Reads a whole properties document into an IPropertySet. The document first goes through the
 * sugar preprocessor, and every later query runs on the returned XML, not the input. From it the
 * parser gathers the non-static plugin names and regex patterns used anywhere, and merges all
 * scope elements into one combined scope. It then sorts 'variable' elements into calculated, raw
 * and mixed kinds by asking each variable parser. Finally it collects function infos, plus only
 * those aggregation functions that some element references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Kontur.Forms.PropertiesCollector.Mechanics.Dto;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Sugar;

using MoreLinq;

// ReSharper disable ArgumentsStyleNamedExpression

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse
{
    internal class PropertySetParser : IPropertySetParser
    {
        private readonly IPropertiesScopesParser propertiesScopesParser;
        private readonly IRawVariableInfoParser rawVariableInfoParser;
        private readonly IMixVariableInfoParser mixVariableInfoParser;
        private readonly ICalculatedVariableInfoParser calculatedVariableInfoParser;
        private readonly IPluginOperationParser pluginOperationParser;
        private readonly IFunctionInfoParser functionInfoParser;
        private readonly ISugarPreprocessor sugarPreprocessor;
        private readonly IAggrFuncParser aggrFuncParser;

        public PropertySetParser(IPropertiesScopesParser propertiesScopesParser, IRawVariableInfoParser rawVariableInfoParser, IMixVariableInfoParser mixVariableInfoParser, ICalculatedVariableInfoParser calculatedVariableInfoParser, IPluginOperationParser pluginOperationParser, IFunctionInfoParser functionInfoParser, ISugarPreprocessor sugarPreprocessor, IAggrFuncParser aggrFuncParser)
        {
            this.propertiesScopesParser = propertiesScopesParser;
            this.rawVariableInfoParser = rawVariableInfoParser;
            this.mixVariableInfoParser = mixVariableInfoParser;
            this.calculatedVariableInfoParser = calculatedVariableInfoParser;
            this.pluginOperationParser = pluginOperationParser;
            this.functionInfoParser = functionInfoParser;
            this.sugarPreprocessor = sugarPreprocessor;
            this.aggrFuncParser = aggrFuncParser;
        }

        public IPropertySet Parse(XDocument document)
        {
            var xml = sugarPreprocessor.Preprocess(document);

            // Static plugin usages are dropped, and each remaining plugin name is listed once even
            // if several elements use it.
            var usingPlugins = xml.Descendants().Where(pluginOperationParser.Matches).Select(pluginOperationParser.Parse).Where(x => !x.IsStatic).Select(x => x.PluginName).Distinct().ToArray();

            // Patterns are de-duplicated by value, so two regex elements with the same pattern
            // give one entry.
            var usingPatterns = xml.Descendants().Where(RegexOperationParser.IsSuitable).Select(el => RegexOperationParser.CreateRegexOperation(el).Pattern).Distinct().ToArray();

            var propertiesScope = new CombinedPropertiesScope(xml.Descendants().Where(propertiesScopesParser.IsSuitable).Select(propertiesScopesParser.Parse).ToList());

            // Variables are found at any depth, not only as direct children of the root.
            var variables = xml.Descendants().Where(el => el.Name.LocalName == "variable").ToArray();
            // Every variable must satisfy at least one parser, or the whole parse fails. A
            // variable accepted by several parsers is parsed by each of them below.
            if (!variables.All(v => calculatedVariableInfoParser.IsSuitable(v) || rawVariableInfoParser.IsSuitable(v) || mixVariableInfoParser.IsSuitable(v)))
            {
                throw new InvalidOperationException("У элемента 'variable' должны быть атрибуты 'match', 'select' и не быть детей, либо не должно быть атрибутов 'match', 'select' и должен быть ребенок ");
            }

            var calculatedVariableInfos = variables.Where(calculatedVariableInfoParser.IsSuitable).Select(calculatedVariableInfoParser.Parse).ToArray();

            // Each raw variable is parsed together with the aggregation functions aggrFuncParser
            // finds for it in the document. Each Parse call returns a collection, and SelectMany
            // flattens these into one list, which stays mutable so mixed variables can append to
            // it.
            var rawVariableInfos = variables.Where(rawVariableInfoParser.IsSuitable).Select(variable => rawVariableInfoParser.Parse(variable, aggrFuncParser.GetAggrFuncs(xml, variable))).SelectMany(x => x).ToList();

            var mixVariableInfos = new List<IMixVariableInfo>();
            // Each mixed result is split in two. Its computing infos join the raw list and go
            // through the same name de-duplication at the end, while the mixed info itself goes
            // into its own list.
            variables.Where(mixVariableInfoParser.IsSuitable).Select(variable => mixVariableInfoParser.Parse(variable, aggrFuncParser.GetAggrFuncs(xml, variable))).ForEach(x =>
                                                                                                                                                                     {
                                                                                                                                                                         rawVariableInfos.AddRange(x.ComputingInfos);
                                                                                                                                                                         mixVariableInfos.Add(x.MixVariableInfo);
                                                                                                                                                                     });
            // Function infos come from function elements anywhere in the document, plus the calls
            // recorded in every raw variable info, including those appended from mixed variables.
            // No de-duplication happens here.
            var functionInfos = xml.Descendants().Where(functionInfoParser.IsSuitable).Select(call => functionInfoParser.Parse(call)).Concat(rawVariableInfos.SelectMany(info => info.FunctionCallInfos)).ToArray();

            // Collects the names from every aggrFunc attribute below the root. For example, two
            // elements with aggrFunc="sum" put "sum" into the set once.
            var usedAggrFuncs = new HashSet<string>(xml.Root.Descendants().Select(x => x.Attribute("aggrFunc")?.Value).Where(x => x != null));
            // Only functions declared directly under an 'aggregations' element whose name is in
            // that set are kept, so an unreferenced aggregation is not emitted. Null parse results
            // are filtered out.
            var aggrFunctionInfos = xml.Root.Descendants().Where(functionInfoParser.IsSuitable).Where(el => el.Parent?.Name.LocalName == "aggregations").Where(el => usedAggrFuncs.Contains(el.Attribute("name")?.Value)).Select(call => functionInfoParser.Parse(call)).Where(info => info != null).ToArray();

            // DistinctBy keeps the first info for each name. Raw variables come before the
            // computing infos added from mixed variables, so the raw variable wins when names
            // collide.
            return new PropertySet(propertiesScope, rawVariableInfos.DistinctBy(v => v.Name).ToArray(), mixVariableInfos.ToArray(), calculatedVariableInfos.ToArray(), usingPlugins, usingPatterns, functionInfos, aggrFunctionInfos);
        }
    }
}

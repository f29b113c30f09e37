/*
 * Finds which aggregation functions a variable needs by scanning the whole document for var,
 * format and exists operations that refer to the variable by name. The variable's own match gives
 * a definition prefix. Each usage gets an aggregation prefix from its own match, or from the
 * nearest ancestor that has one. A usage counts only when CanAggregate finds its prefix strictly
 * shorter than the definition prefix. The three lists are joined and duplicate (function, match)
 * pairs are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.OperationsParsers;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.Suppliers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers
{
    /// <summary>
    /// Each result pair holds an aggregation function name and the match string of the usage that
    /// needs it.
    /// </summary>
    internal class AggrFuncParser : IAggrFuncParser
    {
        private readonly IOperationParserFactory operationParserFactory;

        public AggrFuncParser(IOperationParserFactory operationParserFactory)
        {
            this.operationParserFactory = operationParserFactory;
        }

        public List<(string aggrFunc, string match)> GetAggrFuncs(XDocument xml, XElement variable)
        {
            // The variable must carry 'name': Attribute returns null when it is absent, so reading
            // Value would throw NullReferenceException.
            var name = variable.Attribute("name").Value;
            var match = variable.Attribute("match")?.Value;
            // A variable with no match, or an empty one, has no definition prefix, so it gets no
            // aggregations at all.
            if (string.IsNullOrEmpty(match))
                return new List<(string aggrFunc, string match)>();

            var definitionPrefix = PathHelper.GetMultiplePrefixWithoutFilters(match);

            // Distinct uses value-tuple equality, so two placeholders of the variable under the
            // same match collapse into one ("sum", match) entry.
            var aggrFuncs = Enumerable
                .Concat(GetVarAggrFuncs(xml, name, definitionPrefix),
                    GetFormatAggrFuncs(xml, name, definitionPrefix))
                .Concat(GetExistsAggrFuncs(xml, name, definitionPrefix))
                .Distinct()
                .ToList();
            return aggrFuncs;
        }

        private List<(string aggrFunc, string match)> GetVarAggrFuncs(XDocument xml, string name, string definitionPrefix)
        {
            var varOperationParser = operationParserFactory.FindParser<VarOperationParser>();
            // The search covers every descendant of the root, not just elements near the variable,
            // and keeps only var operations whose Name equals the variable name.
            var elements = xml.Root.Descendants()
                .Where(varOperationParser.Matches)
                .Select(x => (VarOperation) varOperationParser.Create(x))
                .Where(x => x.Name == name);

            var aggrFuncs = new List<(string aggrFunc, string match)>();
            foreach (var varOperation in elements)
            {
                // A var operation without a match is treated as an empty match.
                var matchVal = varOperation.Match ?? "";
                var aggregationPrefix = PathHelper.GetMultiplePrefixWithoutFilters(matchVal);
                // An explicit aggregation function must fit the prefix rule or parsing fails;
                // without one, "sum" is added only when the prefixes fit, and nothing is added
                // otherwise.
                if (varOperation.AggrFunc != null)
                {
                    if (!CanAggregate(definitionPrefix, aggregationPrefix))
                        throw new InvalidOperationException("Некорректная агрегация '" + varOperation.AggrFunc +
                                                            "' переменной " + name + ". " +
                                                            "Префикс агрегации (" + aggregationPrefix +
                                                            ") должен быть строго меньше префикса объявления (" +
                                                            definitionPrefix + ")");

                    aggrFuncs.Add((varOperation.AggrFunc, matchVal));
                }
                else
                {
                    if (CanAggregate(definitionPrefix, aggregationPrefix))
                        aggrFuncs.Add(("sum", matchVal));
                }
            }

            return aggrFuncs;
        }

        private List<(string aggrFunc, string match)> GetFormatAggrFuncs(XDocument xml, string name,
            string definitionPrefix)
        {
            var formatOperationParser = operationParserFactory.FindParser<FormatOperationParser>();
            return xml.Root.Descendants().Where(formatOperationParser.Matches)
                .SelectMany(elem =>
                {
                    // Format elements are matched against the nearest ancestor's match, because
                    // the element's own attributes are not examined.
                    var operationMatch = FindOperationMatch(elem);
                    var aggregationPrefix = PathHelper.GetMultiplePrefixWithoutFilters(operationMatch);
                    if (!CanAggregate(definitionPrefix, aggregationPrefix))
                        return Enumerable.Empty<(string aggrFunc, string match)>();

                    var format = (FormatOperation) formatOperationParser.Create(elem);
                    // One "sum" entry is produced for each placeholder that names the variable;
                    // any other format items are ignored.
                    return format.FormatItems
                        .Where(f => f is PlaceHolderAndFormat)
                        .Cast<PlaceHolderAndFormat>()
                        .Select(y => y.PlaceHolder)
                        .Where(z => z == name) // фильтрация плейсхолдеров по имени переменной
                        .Select(_ => ("sum", operationMatch));
                })
                .ToList();
        }

        private List<(string aggrFunc, string match)> GetExistsAggrFuncs(XDocument xml, string name,
            string definitionPrefix)
        {
            var existsOperationParser = operationParserFactory.FindParser<ExistsOperationParser>();
            return xml.Root.Descendants().Where(existsOperationParser.Matches)
                .SelectMany(elem =>
                {
                    var operationMatch = FindOperationMatch(elem);
                    var aggregationPrefix = PathHelper.GetMultiplePrefixWithoutFilters(operationMatch);
                    var exists = (ExistsOperation) existsOperationParser.Create(elem);
                    // The name check comes after the element is parsed, so every exists element is
                    // created even when it refers to another variable.
                    if (exists.VarName != name || !CanAggregate(definitionPrefix, aggregationPrefix))
                        return Enumerable.Empty<(string aggrFunc, string match)>();

                    return new[] {("sum", operationMatch)};
                })
                .ToList();
        }

        private static string FindOperationMatch(XElement elem)
        {
            // Ancestors starts at the parent, so the element's own match is never read; with no
            // matching ancestor the result is "", the shortest prefix.
            return elem.Ancestors().Select(a => a.Attribute("match")?.Value).FirstOrDefault(m => m != null) ?? "";
        }

        private static bool CanAggregate(string definitionPrefix, string aggregationPrefix)
        {
            // Prefixes are compared as plain strings: CanAggregate("a/b", "a") is true,
            // CanAggregate("a", "a") is false, and an empty aggregation prefix fits any non-empty
            // definition prefix.
            return definitionPrefix.StartsWith(aggregationPrefix) && definitionPrefix != aggregationPrefix;
        }
    }
}

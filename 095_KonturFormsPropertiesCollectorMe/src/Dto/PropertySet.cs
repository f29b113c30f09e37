/*
 * Bundles what is collected for a form: the properties scope, the raw, mixed and calculated
 * variable descriptions, plugin names, regex patterns and two function tables. Every property is
 * set once in the constructor and exposed only through a getter. The arrays are kept as passed in,
 * so the caller and this instance share them. The scenario extension methods build new instances
 * from an existing one.
 */
using System.Collections.Generic;
using System.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto
{
    internal class PropertySet : IPropertySet
    {
        public PropertySet(IPropertiesScope propertiesScope,
                           IRawVariableInfo[] rawVariableInfos,
                           IMixVariableInfo[] mixVariableInfos,
                           ICalculatedVariableInfo[] calculatedVariableInfos,
                           string[] pluginNames,
                           string[] regexPatterns,
                           IFunctionInfo[] functionInfos,
                           IFunctionInfo[] aggrFunctionInfos)
        {
            PropertiesScope = propertiesScope;
            RawVariableInfos = rawVariableInfos;
            MixVariableInfos = mixVariableInfos;
            CalculatedVariableInfos = calculatedVariableInfos;
            PluginNames = pluginNames;
            RegexPatterns = regexPatterns;
            FunctionInfos = functionInfos;
            AggrFunctionInfos = aggrFunctionInfos;
        }

        public IPropertiesScope PropertiesScope { get; }
        public IRawVariableInfo[] RawVariableInfos { get; }
        public IMixVariableInfo[] MixVariableInfos { get; }
        public ICalculatedVariableInfo[] CalculatedVariableInfos { get; }
        public string[] PluginNames { get; }
        public string[] RegexPatterns { get; }
        public IFunctionInfo[] FunctionInfos { get; }
        public IFunctionInfo[] AggrFunctionInfos { get; }

        /// <summary>
        /// Paths come from raw variables, mixed variables and the scope's used properties, and the
        /// root match "/" is skipped only in the scope part. The query is lazy, and Distinct keeps
        /// each path's first occurrence. For example, raw "/a", mix "/a" and property "/b" give
        /// "/a", "/b".
        /// </summary>
        public IEnumerable<string> GetUsedPaths()
        {
            var bpaths = RawVariableInfos.Select(x=>x.Path);
            var apaths = MixVariableInfos.Select(x=>x.Path);
            var cpaths = PropertiesScope.GetUsedProperties().Where(x=>x.Match != "/").Select(x=>x.Match);
            return bpaths.Concat(apaths).Concat(cpaths).Distinct();
        }

        /// <summary>
        /// Every collection is a new zero-length array and the scope combines no child scopes. The
        /// result is a set with no variables, plugins, patterns or functions.
        /// </summary>
        public static PropertySet CreateEmpty() =>
            new PropertySet(
                new CombinedPropertiesScope(new IPropertiesScope[0]),
                new IRawVariableInfo[0],
                new IMixVariableInfo[0],
                new ICalculatedVariableInfo[0],
                new string[0],
                new string[0],
                new IFunctionInfo[0],
                new IFunctionInfo[0]);
    }
}

/*
 * Immutable record of a variable as first collected: name, path, filter info per path prefix,
 * aggregate functions, an optional filter prefix and function calls.
 */
using System.Collections.Generic;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary
{
    internal class RawVariableInfo : IRawVariableInfo
    {
        public RawVariableInfo(
            string name,
            string path,
            Dictionary<string, FilterInfo> pathPrefixToFilterInfo,
            bool needAggregate,
            List<(string funcName, string propertyName)> aggrFuncs,
            string filterPrefix = null,
            List<IFunctionInfo> functionCallInfos = null)
        {
            Name = name;
            Path = path;
            PathPrefixToFilterInfo = pathPrefixToFilterInfo;
            // FromFilter reports the value of the needAggregate argument.
            FromFilter = needAggregate;
            AggrFuncs = aggrFuncs;
            FilterPrefix = filterPrefix;
            // A null list is replaced with an empty one, so FunctionCallInfos is never null here.
            FunctionCallInfos = functionCallInfos ?? new List<IFunctionInfo>();
        }

        public string Name { get; }
        public string Path { get; }
        public string FilterPrefix { get; }
        public Dictionary<string, FilterInfo> PathPrefixToFilterInfo { get; }
        public bool FromFilter { get; }
        public List<(string AggrFunc, string Prefix)> AggrFuncs { get; }

        public List<IFunctionInfo> FunctionCallInfos { get; }
    }
}

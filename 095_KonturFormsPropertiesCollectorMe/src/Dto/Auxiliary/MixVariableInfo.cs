/*
 * Immutable record of a variable: name, path, filter info per path prefix, aggregate functions,
 * function calls, root operation and Type.
 */
using System;
using System.Collections.Generic;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary
{
    internal class MixVariableInfo : IMixVariableInfo
    {
        /// <summary>
        /// The lists and the dictionary are stored by reference without null checks; unlike
        /// RawVariableInfo, a null functionCallInfos stays null.
        /// </summary>
        public MixVariableInfo(
            string name,
            string path,
            Dictionary<string, FilterInfo> pathPrefixToFilterInfo,
            bool fromFilter,
            List<(string funcName, string propertyName)> aggrFuncs,
            List<IFunctionInfo> functionCallInfos,
            IOperation operation,
            ValueType type,
            string filterPrefix = null)
        {
            Name = name;
            Path = path;
            // Null unless a filterPrefix is given.
            FilterPrefix = filterPrefix;
            PathPrefixToFilterInfo = pathPrefixToFilterInfo;
            FromFilter = fromFilter;
            FunctionCallInfos = functionCallInfos;
            RootOperation = operation;
            AggrFuncs = aggrFuncs;
            Type = type;
        }

        public string Name { get; }
        public string Path { get; }
        public string FilterPrefix { get; }
        public Dictionary<string, FilterInfo> PathPrefixToFilterInfo { get; }
        public bool FromFilter { get; }
        /// <summary>
        /// Holds the same tuples as the aggrFuncs argument; only the element names differ.
        /// </summary>
        public List<(string AggrFunc, string Prefix)> AggrFuncs { get; }
        public List<IFunctionInfo> FunctionCallInfos { get; }
        public IOperation RootOperation { get; }
        public ValueType Type { get; }
    }
}

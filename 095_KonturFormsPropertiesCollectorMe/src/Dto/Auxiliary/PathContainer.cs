/*
 * Holds a path together with its filter info per path prefix and the raw variables and function
 * calls found for it.
 */
using System.Collections.Generic;
using Kontur.Forms.PropertiesCollector.Mechanics.Parse.AuxiliaryParsers;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary
{
    internal class PathContainer : IPathContainer
    {
        /// <summary>
        /// The values are kept as passed, by reference, and may be null, since nothing checks them.
        /// </summary>
        public PathContainer(
            string path,
            Dictionary<string, FilterInfo> pathPrefixToFilterInfo,
            List<IRawVariableInfo> rawVariableInfos,
            List<IFunctionInfo> functionCallInfos)
        {
            Path = path;
            RawVariableInfos = rawVariableInfos;
            FunctionCallInfos = functionCallInfos;
            PathPrefixToFilterInfo = pathPrefixToFilterInfo;
        }

        public List<IFunctionInfo> FunctionCallInfos { get; }

        public string Path { get; }

        public Dictionary<string, FilterInfo> PathPrefixToFilterInfo { get; }

        public List<IRawVariableInfo> RawVariableInfos { get; }
    }
}

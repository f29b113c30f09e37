using System.Collections.Generic;
using System.Reflection;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Dto
{
    /// <summary>
    /// Maps filter function names to emitted methods, and each path prefix to the fields that cache
    /// filter results for that prefix.
    /// </summary>
    internal class FilterFunctionsContainer
    {
        public FilterFunctionsContainer(
            Dictionary<string, MethodInfo> filterFunctionNameToMethodInfo,
            Dictionary<string, List<FieldInfo>> pathPrefixToFilterCache)
        {
            FilterFunctionNameToMethodInfo = filterFunctionNameToMethodInfo;
            PathPrefixToFilterCache = pathPrefixToFilterCache;
        }

        public Dictionary<string, MethodInfo> FilterFunctionNameToMethodInfo { get; }
        public Dictionary<string, List<FieldInfo>> PathPrefixToFilterCache { get; }
    }
}

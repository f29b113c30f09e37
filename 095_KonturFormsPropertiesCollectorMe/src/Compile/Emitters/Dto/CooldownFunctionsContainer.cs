/*
 * Groups two lookups: a path prefix to the names of its cooldown functions, and a function name to
 * its compiled information. Resolving a prefix's functions therefore takes two steps, prefix to
 * names and then each name to its info.
 */
using System.Collections.Generic;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Dto
{
    internal class CooldownFunctionsContainer
    {
        public CooldownFunctionsContainer(Dictionary<string, List<string>> pathPrefixToCooldownFunctionNames, Dictionary<string, CompiledFunctionInfo> functionNameToFunctionInfo)
        {
            PathPrefixToCooldownFunctionNames = pathPrefixToCooldownFunctionNames;
            FunctionNameToFunctionInfo = functionNameToFunctionInfo;
        }
        
        public Dictionary<string, List<string>> PathPrefixToCooldownFunctionNames { get; }
        public Dictionary<string, CompiledFunctionInfo> FunctionNameToFunctionInfo { get; }
    }
}

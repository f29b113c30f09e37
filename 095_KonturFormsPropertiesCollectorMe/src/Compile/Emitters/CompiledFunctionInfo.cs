/*
 * Pairs an emitted method with the set of variable names it uses; both are set once in the
 * constructor and exposed through get-only properties.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters
{
    internal class CompiledFunctionInfo
    {
        public CompiledFunctionInfo(MethodInfo method, HashSet<string> usedVariables)
        {
            Method = method;
            // The caller's set is stored by reference, so later changes to it show through
            // UsedVariables.
            UsedVariables = usedVariables;
        }

        public MethodInfo Method { get; }
        public HashSet<string> UsedVariables { get; }
    }
}

/*
 * Narrows a property set to what each scenario needs. SplitByScenarios asks the scope for its
 * scenarios. For each one, GetForScenario narrows the scope and keeps only the variable
 * descriptions reachable from it, which GetUsedVariables finds by following variable definitions
 * transitively. Function tables, plugin names and regex patterns carry over unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto
{
    internal static class PropertySetExtensions
    {
        /// <summary>
        /// Calculated variable names go into a HashSet for constant-time lookup. The scope's
        /// directly used variables are filtered lazily and keep the scope's order and any repeats.
        /// </summary>
        public static IEnumerable<string> GetDirectlyUsedCalculatedVariables(this IPropertySet propertySet, PropertyCollectingMode propertyCollectingMode)
        {
            var calculatedVariables = new HashSet<string>(propertySet.CalculatedVariableInfos.Select(x => x.Name));
            return propertySet.PropertiesScope
                              .GetDirectlyUsedVariables(propertySet, propertyCollectingMode)
                              .Where(calculatedVariables.Contains);
        }

        /// <summary>
        /// "default" is always appended, and Distinct drops it if the scope already lists it.
        /// Scopes reporting "a" and "default" therefore give pairs for "a" and "default" only.
        /// ToList runs each GetForScenario once, eagerly, rather than on every enumeration.
        /// </summary>
        public static IEnumerable<(string scenario, IPropertySet propertySet)> SplitByScenarios(this IPropertySet propertiesSet) =>
            propertiesSet.PropertiesScope.GetUsedScenarios()
                         .Concat(new[] {"default"})
                         .Distinct()
                         .Select(usedScenario => (usedScenario, propertiesSet.GetForScenario(usedScenario))).
                         ToList();

        /// <summary>
        /// The closure is computed against the original unfiltered set, so variable definitions
        /// missing from the narrowed data are still followed. The three info arrays are then
        /// filtered by membership in that closure.
        /// </summary>
        public static IPropertySet GetForScenario(this IPropertySet propertySet, string scenario)
        {
            var propsScope = propertySet.PropertiesScope.GetForScenario(scenario);
            var usedVariables = GetUsedVariables(propsScope, propertySet);
            var varInfos = propertySet.RawVariableInfos.Where(v => usedVariables.Contains(v.Name)).ToArray();
            var caclVariableInfos = propertySet.CalculatedVariableInfos.Where(v => usedVariables.Contains(v.Name)).ToArray();
            var mixVarInfos = propertySet.MixVariableInfos.Where(v => usedVariables.Contains(v.Name)).ToArray();
            return new PropertySet(propsScope, varInfos, mixVarInfos, caclVariableInfos, propertySet.PluginNames, propertySet.RegexPatterns, propertySet.FunctionInfos, propertySet.AggrFunctionInfos);
        }

        /// <summary>
        /// Worklist traversal. It starts with the variables the narrowed scope reads directly. For
        /// each name taken from the queue, it follows raw-variable filter operations,
        /// calculated-variable root operations, and mixed-variable root and filter operations. A
        /// duplicate name in any info array makes ToDictionary throw. Example: the scope reads c,
        /// c's root reads r, and r's filter reads x, giving {c, r, x}.
        /// </summary>
        private static HashSet<string> GetUsedVariables(IPropertiesScope props, IPropertySet propertySet)
        {
            var usedVariables = new HashSet<string>();
            var queue = new Queue<string>();
            var bRawVars = propertySet.RawVariableInfos.ToDictionary(v => v.Name, v => v);
            var bCalcVars = propertySet.CalculatedVariableInfos.ToDictionary(v => v.Name, v => v);
            var bMixVars = propertySet.MixVariableInfos.ToDictionary(v => v.Name, v => v);

            Add(props.GetDirectlyUsedVariables(propertySet));
            // A name found in no dictionary stays in the result but adds nothing more. A name
            // found in several dictionaries is expanded through each of them.
            while (queue.Count != 0)
            {
                var variable = queue.Dequeue();
                if (bRawVars.TryGetValue(variable, out var bRawVariable))
                {
                    Add(bRawVariable.PathPrefixToFilterInfo.Values.SelectMany(x => x.Operation.GetDirectlyUsedVariables(propertySet)));
                }

                if (bCalcVars.TryGetValue(variable, out var bCalcVariable))
                {
                    Add(bCalcVariable.RootOperation.GetDirectlyUsedVariables(propertySet));
                }

                if (bMixVars.TryGetValue(variable, out var bMixVariable))
                {
                    Add(bMixVariable.RootOperation.GetDirectlyUsedVariables(propertySet));
                    Add(bMixVariable.PathPrefixToFilterInfo.Values.SelectMany(x => x.Operation.GetDirectlyUsedVariables(propertySet)));
                }
            }

            return usedVariables;

            // Only names newly added to the set are queued, so each variable is expanded once and
            // cyclic definitions still terminate.
            void Add(IEnumerable<string> variables)
            {
                foreach (var v in variables)
                {
                    if(usedVariables.Add(v))
                        queue.Enqueue(v);
                }
            }
        }
    }
}

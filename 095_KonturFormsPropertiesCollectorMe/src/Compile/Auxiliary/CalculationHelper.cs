/*
 * Orders calculated variables so that each one comes after every calculated variable its root
 * operation directly uses, using a depth-first search that throws InvalidOperationException when
 * it finds a cycle. SortInTopologicalOrder indexes the infos by name, runs the search over all of
 * them, and maps the resulting names back to the info objects.
 */
using System;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using System.Collections.Generic;
using System.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary
{
    internal static class CalculationHelper
    {
        public static IEnumerable<T> SortInTopologicalOrder<T>(T[] varsInfos, IPropertySet propertySet)
            where T : ICalculatedVariableInfo
        {
            // Names must be unique: ToDictionary throws ArgumentException on a duplicate name.
            var varsDict = varsInfos.ToDictionary(x => x.Name, x => x);
            return GetAllVariablesToCalculateInTopologicalOrder(varsInfos.Select(x => x.Name), varsDict, propertySet)
                .Select(x => varsDict[x]);
        }

        public static IEnumerable<string> GetAllVariablesToCalculateInTopologicalOrder<T>(
            IEnumerable<string> necessaryCalculatedVariables,
            IDictionary<string, T> allCalculatedVariables,
            IPropertySet propertySet)
            where T : ICalculatedVariableInfo
        {
            var visitedVariables = new HashSet<string>();
            var variablesToCalculate = new List<string>();
            var inVisitingProcess = new HashSet<string>();

            void Dfs(string variable)
            {
                // This check must come before the visited check, because a variable still on the
                // current path is also in visitedVariables and would otherwise return silently.
                if (inVisitingProcess.Contains(variable))
                    throw new InvalidOperationException($"Циклическая зависимость в переменной: '{variable}'");
                if (visitedVariables.Contains(variable)) return;

                visitedVariables.Add(variable);
                inVisitingProcess.Add(variable);

                var usedCalculatedVariables =
                    GetDirectlyUsedCalculatedVariables(variable, allCalculatedVariables, propertySet);
                foreach (var usedVar in usedCalculatedVariables) Dfs(usedVar);

                // Post-order: a variable is added only after its dependencies, so if a uses b and
                // b uses c the result is c, b, a.
                variablesToCalculate.Add(variable);
                inVisitingProcess.Remove(variable);
            }

            // Dependencies outside the requested list are still added, in their dependency order.
            foreach (var variable in necessaryCalculatedVariables) Dfs(variable);

            return variablesToCalculate;
        }

        private static IEnumerable<string> GetDirectlyUsedCalculatedVariables<T>(
            string variable,
            IDictionary<string, T> allCalculatedVariables,
            IPropertySet propertySet
        ) where T : ICalculatedVariableInfo
        {
            // Each visited name must be a key, or the indexer throws KeyNotFoundException; used
            // names that are not calculated variables are dropped by the filter.
            return allCalculatedVariables[variable].RootOperation.GetDirectlyUsedVariables(propertySet)
                .Where(allCalculatedVariables.ContainsKey);
        }
    }
}

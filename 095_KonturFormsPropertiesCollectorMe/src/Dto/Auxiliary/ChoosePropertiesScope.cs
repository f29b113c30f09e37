/*
 * Holds an ordered list of condition/properties cases and answers scope queries by flattening over
 * them. Scenario membership comes from each property's AddScenarios. GetForScenario checks
 * membership first and then rebuilds a filtered copy through AddCase. Variable collection merges
 * the variables of the condition operations with those of the property bodies.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary
{
    internal class ChoosePropertiesScope : IPropertiesScope
    {
        public IReadOnlyList<ChoosePropertiesCase> Cases => cases;

        /// <summary>
        /// Duplicates are kept, so a scenario listed by two properties appears twice.
        /// </summary>
        public IEnumerable<string> GetUsedScenarios()
        {
            return cases.SelectMany(@case => @case.Properties.SelectMany(property => property.AddScenarios));
        }

        public bool UsedInScenario(string scenario)
        {
            return GetUsedScenarios().Contains(scenario);
        }

        public IPropertiesScope GetForScenario(string scenario)
        {
            // Throws InvalidOperationException naming the scenario when no property lists it, so
            // callers such as CombinedPropertiesScope test UsedInScenario first.
            if(!UsedInScenario(scenario))
                throw new InvalidOperationException($"'choose' не используется в сценарии {scenario}");
            var scopeForScenario = new ChoosePropertiesScope();
            foreach(var choosePropertiesCase in cases)
            {
                var propertiesForScenario = choosePropertiesCase.Properties.Where(p => p.AddScenarios.Contains(scenario)).ToList();
                scopeForScenario.AddCase(new ChoosePropertiesCase(choosePropertiesCase.Condition, propertiesForScenario));
            }

            return scopeForScenario;
        }

        public IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet, PropertyCollectingMode? propertyCollectingMode = null)
        {
            // Conditions count for every case regardless of mode, and a null Condition adds
            // nothing; the mode filter applies only to properties.
            var conditionalVars = cases.SelectMany(c => c.Condition?.GetDirectlyUsedVariables(propertySet) ?? Enumerable.Empty<string>());
            var bodyVars = cases.SelectMany(c => c.Properties
                                                .Where(p => propertyCollectingMode == null || p.Mode == propertyCollectingMode)
                                                .SelectMany(p => p.GetDirectlyUsedVariables(propertySet)));
            return conditionalVars.Concat(bodyVars);
        }

        public IEnumerable<IPropertyInfo> GetUsedProperties()
        {
            return cases.SelectMany(c => c.Properties);
        }

        public void AddCase(ChoosePropertiesCase choosePropertiesCase)
        {
            cases.Add(choosePropertiesCase);
        }

        private readonly List<ChoosePropertiesCase> cases = new List<ChoosePropertiesCase>();
    }
}

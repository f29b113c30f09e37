/*
 * Aggregates several scopes and forwards each query to them in order, concatenating the results.
 * Scenario filtering builds a new instance through the private constructor and adds only the inner
 * scopes that report the scenario.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary
{
    internal class CombinedPropertiesScope : IPropertiesScope
    {
        private readonly List<IPropertiesScope> innerScopes = new List<IPropertiesScope>();

        /// <summary>
        /// Used only by GetForScenario, which fills innerScopes directly.
        /// </summary>
        private CombinedPropertiesScope()
        {
        }

        public CombinedPropertiesScope(IEnumerable<IPropertiesScope> innerScopes)
        {
            this.innerScopes.AddRange(innerScopes);
        }

        public IReadOnlyList<IPropertiesScope> InnerScopes => innerScopes;

        public IEnumerable<string> GetUsedScenarios()
        {
            return innerScopes.SelectMany(s => s.GetUsedScenarios());
        }

        public bool UsedInScenario(string scenario)
        {
            // Returns false when there are no inner scopes.
            return innerScopes.Any(s => s.UsedInScenario(scenario));
        }

        public IPropertiesScope GetForScenario(string scenario)
        {
            var scopeForScenario = new CombinedPropertiesScope();
            foreach(var scope in innerScopes)
            {
                // This check keeps ChoosePropertiesScope.GetForScenario from throwing. If no inner
                // scope uses the scenario, the result is an empty combined scope rather than an
                // exception.
                if(scope.UsedInScenario(scenario))
                    scopeForScenario.innerScopes.Add(scope.GetForScenario(scenario));
            }

            return scopeForScenario;
        }

        public IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet, PropertyCollectingMode? propertyCollectingMode = null)
        {
            return innerScopes.SelectMany(s => s.GetDirectlyUsedVariables(propertySet, propertyCollectingMode));
        }

        public IEnumerable<IPropertyInfo> GetUsedProperties()
        {
            return innerScopes.SelectMany(s => s.GetUsedProperties());
        }
    }
}

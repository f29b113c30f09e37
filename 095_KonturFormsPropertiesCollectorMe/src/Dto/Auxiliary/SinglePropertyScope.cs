/*
 * Scope covering exactly one property, so its scenarios, used variables and used properties all
 * come from that property.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary
{
    internal class SinglePropertyScope : IPropertiesScope
    {
        public SinglePropertyScope(IPropertyInfo propertyInfo)
        {
            PropertyInfo = propertyInfo;
        }

        public IPropertyInfo PropertyInfo { get; }

        /// <summary>
        /// Returns the property's own AddScenarios list, not a copy.
        /// </summary>
        public IEnumerable<string> GetUsedScenarios()
        {
            return PropertyInfo.AddScenarios;
        }

        public bool UsedInScenario(string scenario)
        {
            return GetUsedScenarios().Contains(scenario);
        }

        /// <summary>
        /// Narrowing a single-property scope leaves nothing to drop, so this returns the scope
        /// itself; it throws when the property is not added to that scenario.
        /// </summary>
        public IPropertiesScope GetForScenario(string scenario)
        {
            if (!UsedInScenario(scenario))
            {
                throw new System.InvalidOperationException($"'property' не используется в сценарии {scenario}");
            }

            return this;
        }

        public IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet, PropertyCollectingMode? propertyCollectingMode = null)
        {
            // A null mode means no filtering; otherwise a property with a different mode reports
            // no variables.
            if (propertyCollectingMode != null && PropertyInfo.Mode != propertyCollectingMode)
            {
                return Enumerable.Empty<string>(); // Не вернем использование свойства, чтобы не влиять на сосчет свойств которые нужно сосчитать
            }

            return PropertyInfo.GetDirectlyUsedVariables(propertySet);
        }

        /// <summary>
        /// Always yields exactly one item, the wrapped property.
        /// </summary>
        public IEnumerable<IPropertyInfo> GetUsedProperties()
        {
            yield return PropertyInfo;
        }
    }
}

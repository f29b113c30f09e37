/*
 * One branch of a choose scope: a condition operation plus the properties it governs.
 * ChoosePropertiesScope builds new cases from these when it filters by scenario, and it carries
 * Condition over unchanged.
 */
using System.Collections.Generic;

using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary
{
    internal class ChoosePropertiesCase
    {
        public ChoosePropertiesCase(IOperation condition, IReadOnlyList<IPropertyInfo> properties)
        {
            Condition = condition;
            Properties = properties;
        }

        public IOperation Condition { get; }

        public IReadOnlyList<IPropertyInfo> Properties { get; }
    }
}

/*
 * Immutable description of one collected property: its name, root operation, the scenarios it is
 * added to, description, collecting mode, match and whether null is allowed.
 */
using System.Collections.Generic;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary
{
    internal class PropertyInfo : IPropertyInfo
    {
        /// <summary>
        /// AllowNull is false unless it is set. The operation and the scenario list are stored as
        /// passed, without copies or checks.
        /// </summary>
        public PropertyInfo(string name, IOperation rootOperation, List<string> addScenarios, string description, PropertyCollectingMode mode, string match, bool allowNull = false)
        {
            Name = name;
            RootOperation = rootOperation;
            AddScenarios = addScenarios;
            Description = description;
            Mode = mode;
            Match = match;
            AllowNull = allowNull;
        }

        public string Name { get; }
        public bool AllowNull { get; }
        public string Description { get; }
        public IOperation RootOperation { get; }
        public List<string> AddScenarios { get; }
        public PropertyCollectingMode Mode { get; }
        public string Match { get; }
    }
}

/*
 * Immutable operation name with a description that becomes an empty string when null is passed;
 * Name itself may be null.
 */
using System.Diagnostics.CodeAnalysis;

namespace Portal.DataModel.Cerberus.Entities
{
    public class Operation
    {
        public Operation(string name, string description = null)
        {
            Name = name;
            Description = description ?? string.Empty;
        }

        public string Name { get; }
        public string Description { get; }
    }
}

/*
 * Operation node tagged Global that carries a name and a value type. It reports no used variables,
 * so its Name never appears in the variable lists the scopes gather.
 */
using System.Collections.Generic;
using System.Linq;

using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class GlobalOperation : OperationBase
    {
        public GlobalOperation(string name, ValueType type)
            : base(OperationType.Global)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; }
        public ValueType Type { get; }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            return Enumerable.Empty<string>();
        }
    }
}

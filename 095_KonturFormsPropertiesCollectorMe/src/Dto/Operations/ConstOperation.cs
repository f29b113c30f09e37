/*
 * Holds a literal result value and its value type for a constant node. A constant reads no
 * variables, so it ends a branch when the used-variable closure walks an expression tree.
 */
using System.Collections.Generic;
using System.Linq;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class ConstOperation: OperationBase
    {
        public ConstOperation(OperationResult value, ValueType type) : base(OperationType.Const)
        {
            Value = value;
            Type = type;
        }

        public OperationResult Value { get; }
        public ValueType Type { get; }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            return Enumerable.Empty<string>();
        }
    }
}

/*
 * Operation node tagged JsonDeserialize that holds a target operation and a ValueType. Variable
 * collection delegates entirely to Target, so Type has no effect there and Target must be
 * non-null.
 */
using System.Collections.Generic;

using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class JsonDeserializeOperation : OperationBase
    {
        public JsonDeserializeOperation(IOperation target, ValueType type)
            : base(OperationType.JsonDeserialize)
        {
            Target = target;
            Type = type;
        }

        public IOperation Target { get; }
        public ValueType Type { get; }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            return Target.GetDirectlyUsedVariables(propertySet);
        }
    }
}

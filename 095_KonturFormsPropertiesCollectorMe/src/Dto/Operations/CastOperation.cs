/*
 * Wraps a target operation together with the value type it is cast to. The type plays no part in
 * variable lookup, which passes straight through to the target, so a cast reads exactly what its
 * target reads.
 */
using System.Collections.Generic;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class CastOperation : OperationBase
    {
        public CastOperation(IOperation target, ValueType type) : base(OperationType.Cast)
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

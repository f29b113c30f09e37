/*
 * Operation node tagged Ticks that wraps a single target. Its used variables are exactly Target's,
 * so Target must be non-null.
 */
using System.Collections.Generic;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class TicksOperation : OperationBase
    {
        public TicksOperation(IOperation target)
            : base(OperationType.Ticks)
        {
            Target = target;
        }

        public IOperation Target { get; }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            return Target.GetDirectlyUsedVariables(propertySet);
        }
    }
}

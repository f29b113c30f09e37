/*
 * Operation node tagged Not that wraps a single target. Its used variables are exactly Target's,
 * so Target must be non-null.
 */
using System.Collections.Generic;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class NotOperation : OperationBase
    {
        public NotOperation(IOperation target)
            : base(OperationType.Not)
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

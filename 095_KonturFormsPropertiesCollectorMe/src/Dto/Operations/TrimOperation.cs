/*
 * Operation node tagged Trim that wraps a target and an optional character array, which defaults
 * to null. Only Target supplies used variables, so TrimChars never affects them.
 */
using System.Collections.Generic;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class TrimOperation : OperationBase
    {
        public TrimOperation(IOperation target, char[] trimChars = null)
            : base(OperationType.Trim)
        {
            Target = target;
            TrimChars = trimChars;
        }

        public IOperation Target { get; }
        public char[] TrimChars { get; }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            return Target.GetDirectlyUsedVariables(propertySet);
        }
    }
}

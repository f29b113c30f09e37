/*
 * Operation node tagged Replace that holds Target, OldValue and NewValue operations. Its used
 * variables are theirs, concatenated in that order with duplicates kept. All three must be
 * non-null because each is dereferenced.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class ReplaceOperation : OperationBase
    {
        public ReplaceOperation(IOperation target, IOperation oldValue, IOperation newValue)
            : base(OperationType.Replace)
        {
            Target = target;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public IOperation Target { get; }
        public IOperation OldValue { get; }

        public IOperation NewValue { get; }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            return Target.GetDirectlyUsedVariables(propertySet).Concat(OldValue.GetDirectlyUsedVariables(propertySet))
                    .Concat(NewValue.GetDirectlyUsedVariables(propertySet));
        }
    }
}

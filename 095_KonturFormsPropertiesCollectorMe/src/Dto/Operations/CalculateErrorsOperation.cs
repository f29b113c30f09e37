/*
 * A node with no parameters whose type tag is CalculateErrors. It reads no variables, so it adds
 * nothing when the used-variable closure is built from it.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class CalculateErrorsOperation: OperationBase
    {
        public CalculateErrorsOperation() : base(OperationType.CalculateErrors)
        {
        }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            return Enumerable.Empty<string>();
        }
    }
}

/*
 * Abstract base for comparison nodes with two sides. A subclass supplies only its operation type,
 * while this class stores the left and right operands and reports their variables. Left-side names
 * come first, then right-side names, and a name used on both sides appears twice.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal abstract class CompareOperation : OperationBase
    {
        protected CompareOperation(OperationType operationType, IOperation leftOperation, IOperation rightOperation) : base(operationType)
        {
            LeftOperation = leftOperation;
            RightOperation = rightOperation;
        }

        public IOperation LeftOperation { get; }
        public IOperation RightOperation { get; }

        public override IEnumerable<string> GetDirectlyUsedVariables(IPropertySet propertySet)
        {
            return LeftOperation.GetDirectlyUsedVariables(propertySet).Concat(RightOperation.GetDirectlyUsedVariables(propertySet));
        }
    }
}

/*
 * Equality comparison node. It only fixes the type tag to Eq and inherits operand storage and
 * variable lookup from CompareOperation.
 */
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class EqOperation : CompareOperation
    {
        public EqOperation(IOperation leftOperation, IOperation rightOperation)
            : base(OperationType.Eq, leftOperation, rightOperation)
        {
        }
    }
}

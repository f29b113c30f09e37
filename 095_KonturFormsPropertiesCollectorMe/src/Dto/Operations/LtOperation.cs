/*
 * Comparison node tagged OperationType.Lt; all its behaviour comes from CompareOperation, with
 * both operands passed through.
 */
namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class LtOperation : CompareOperation
    {
        public LtOperation(IOperation leftOperation, IOperation rightOperation)
            : base(OperationType.Lt, leftOperation, rightOperation)
        {
        }
    }
}

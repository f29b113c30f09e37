/*
 * Comparison node tagged OperationType.Gt; all its behaviour comes from CompareOperation, with
 * both operands passed through.
 */
namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class GtOperation : CompareOperation
    {
        public GtOperation(IOperation leftOperation, IOperation rightOperation)
            : base(OperationType.Gt, leftOperation, rightOperation)
        {
        }
    }
}

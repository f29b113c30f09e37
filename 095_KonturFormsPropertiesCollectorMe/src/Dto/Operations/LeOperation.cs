/*
 * Comparison node tagged OperationType.Le; all its behaviour comes from CompareOperation, with
 * both operands passed through.
 */
namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class LeOperation : CompareOperation
    {
        public LeOperation(IOperation leftOperation, IOperation rightOperation)
            : base(OperationType.Le, leftOperation, rightOperation)
        {
        }
    }
}

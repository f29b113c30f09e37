/*
 * Comparison node tagged OperationType.Ge; all its behaviour comes from CompareOperation, with
 * both operands passed through.
 */
namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations
{
    internal class GeOperation : CompareOperation
    {
        public GeOperation(IOperation leftOperation, IOperation rightOperation)
            : base(OperationType.Ge, leftOperation, rightOperation)
        {
        }
    }
}

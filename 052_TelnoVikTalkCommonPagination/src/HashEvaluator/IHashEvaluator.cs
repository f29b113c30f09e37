/*
 * Supplies a string hash of a query, compared against page token versions.
 */
namespace TelnoVik.Talk.Common.Pagination.HashEvaluator
{
    public interface IHashEvaluator
    {
        string Evaluate();
    }
}

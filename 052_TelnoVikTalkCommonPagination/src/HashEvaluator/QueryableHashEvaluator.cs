using System.Linq;

using TelnoVik.Talk.Common.Extensions;

namespace TelnoVik.Talk.Common.Pagination.HashEvaluator
{
    /// <summary>
    /// Fingerprint of a query from its provider's text (for MongoDB the translated pipeline with its
    /// values), so a token made for one query is refused by another.
    /// </summary>
    public class QueryableHashEvaluator<TEntity> : IHashEvaluator
    {
        private readonly IQueryable<TEntity> queryable;

        public QueryableHashEvaluator(IQueryable<TEntity> queryable)
        {
            this.queryable = queryable;
        }

        public string Evaluate() => queryable.ToString().ToHashString();
    }
}

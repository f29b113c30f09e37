/*
 * Adds paging and sorting: Take defaults to 50 and is validated to 0–1000, Skip is non-negative,
 * and a null OrderField applies no sort.
 */
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Talk.Search
{
    public record OrderableAndSkipableSearchRequest : SearchRequest
    {
        [Range(0, 1000)]
        public int Take { get; init; } = 50;

        [Range(0, int.MaxValue)]
        public int Skip { get; init; }

        public string OrderField { get; init; }

        public OrderByDirection OrderDirection { get; init; }
    }
}

/*
 * Carries scope, member, domain, paging, ordering and search-term parameters for resource searches
 * through the shared search request interfaces.
 */
using System.ComponentModel.DataAnnotations;

using TelnoVik.Talk.Search;

namespace TelnoVik.Talk.Resources;

public record ResourceSearchRequest : ISkippablePaginationRequest, IOrderRequest, ISearchRequest
{
    public ResourceSearchRequest()
    {
    }

    public ResourceSearchScope SearchScope { get; init; }
    public string MemberId { get; init; }
    public string DomainId { get; init; }
    public bool IncludeRemoved { get; init; }
    public string? OrderField { get; init; }
    public OrderByDirection OrderDirection { get; init; }

    /// <summary>
    /// Take defaults to 50 and must stay within 0 to 1000. The Range attributes apply only where
    /// data annotations are validated.
    /// </summary>
    [Range(0, 1000)]
    public int Take { get; init; } = 50;

    [Range(0, int.MaxValue)]
    public int Skip { get; init; }

    public string SearchTerm { get; init; }
}

/*
 * Holds one page of changed domain IDs, the token for the next page, and the page's end time.
 */
namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Models;

public record ModifiedDomainsPage
{
    public required IReadOnlyCollection<string> DomainIds { get; init; }
    public required string NextPageToken { get; init; }
    public required DateTime EndOfPage { get; init; }
}

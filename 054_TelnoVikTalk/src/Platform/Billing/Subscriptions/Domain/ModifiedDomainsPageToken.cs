/*
 * Paging token for modified domains: three required date cursors for updated, begin and end dates,
 * plus optional talk and billing product filter sets.
 */
using TelnoVik.Talk.Platform.Billing.Common.Domain;

namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;

public record ModifiedDomainsPageToken
{
    public required BranchCursor UpdatedDate { get; init; }
    public required BranchCursor BeginDate { get; init; }
    public required BranchCursor EndDate { get; init; }
    public HashSet<TalkProduct>? TalkProducts { get; init; }
    public HashSet<BillingProduct>? BillingProducts { get; init; }
}

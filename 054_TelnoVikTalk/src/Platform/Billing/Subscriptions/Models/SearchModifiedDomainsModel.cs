/*
 * Describes a search for domains whose subscription behaviour changed since a given time, with
 * optional product sets and a Take count.
 */
using TelnoVik.Talk.Platform.Billing.Common.Domain;

namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Models;

public class SearchModifiedDomainsModel
{
    public DateTime SubscriptionBehaviourChangedFrom { get; init; }
    public HashSet<TalkProduct>? TalkProducts { get; init; }
    public HashSet<BillingProduct>? BillingProducts { get; init; }

    public int Take { get; init; }
}

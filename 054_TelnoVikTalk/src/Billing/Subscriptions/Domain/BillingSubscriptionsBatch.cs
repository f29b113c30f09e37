/*
 * Holds a list of billing subscriptions and answers questions about it: which root subscriptions
 * exist and how many rooms, users, kiosks, stream seats and emails they grant. CreateActual keeps
 * valid subscriptions sorted by begin date, so the LastOrDefault lookups return the
 * latest-starting match. CreateFuture keeps the earliest active subscription that has not yet
 * begun for each product, or for each product and tariff pair. A root subscription has no ParentId
 * and has a TariffId. A null input leaves Subscriptions null, and each query then returns null,
 * empty, zero or false.
 */
using TelnoVik.Talk.Billing.Common.Domain;
using TelnoVik.Talk.Billing.Domain;

namespace TelnoVik.Talk.Billing.Subscriptions.Domain;

public class BillingSubscriptionsBatch
{
    protected BillingSubscriptionsBatch(List<BillingSubscription> subscriptions)
    {
        Subscriptions = subscriptions;
    }

    public List<BillingSubscription> Subscriptions { get; private set; }

    /// <summary>
    /// The ascending BeginDate order matters: FindParentVcsSubscription and FindParentSubscription
    /// take the last match, which is the one that begins latest.
    /// </summary>
    public static BillingSubscriptionsBatch CreateActual(IEnumerable<BillingSubscription> subscriptions)
    {
        return new BillingSubscriptionsBatch(subscriptions?
                                             .Where(s => s.IsValid())
                                             .OrderBy(s => s.BeginDate)
                                             .ToList());
    }

    /// <summary>
    /// VCS subscriptions form one group whatever their tariff, while other products group per
    /// tariff. For example, Stream subscriptions on tariff A beginning on day 5 and day 9 yield
    /// only the day-5 one. Groups keep the order in which their first member appears, so the result
    /// is not sorted by date.
    /// </summary>
    public static BillingSubscriptionsBatch CreateFuture(IEnumerable<BillingSubscription> subscriptions)
    {
        return new BillingSubscriptionsBatch(subscriptions?
                                             .Where(s => s.State == BillingSubscriptionState.Active && s.BeginDate > DateTime.UtcNow)
                                             .GroupBy(gr => gr.BillingProduct == BillingProduct.VCS
                                                 ? gr.BillingProduct.ToString()
                                                 : gr.BillingProduct.ToString() + gr.TariffId)
                                             .Select(gr => gr.MinBy(x => x.BeginDate))
                                             .ToList());
    }

    public BillingSubscription FindParentVcsSubscription()
    {
        return Subscriptions?.LastOrDefault(s => s.ParentId == null && s.TariffId != null && s.BillingProduct == BillingProduct.VCS);
    }

    public IEnumerable<BillingSubscription> FindStreamSubscriptions()
    {
        // Unlike the other finders, this returns an empty list rather than null when Subscriptions
        // is null.
        return Subscriptions?.Where(s => s.ParentId == null && s.TariffId != null && s.BillingProduct == BillingProduct.Stream) ?? new List<BillingSubscription>();
    }

    public BillingSubscription FindStreamTrialSubscription()
    {
        return FindStreamSubscriptions().FirstOrDefault(x => x.TalkProduct == TalkProduct.StreamTrial);
    }

    public BillingSubscription FindParentSubscription(BillingProduct billingProduct, TalkProduct talkProduct)
    {
        // Only roots count, so child subscriptions of the same product are never returned here.
        return Subscriptions?.LastOrDefault(s => s.ParentId == null && s.TariffId != null && s.BillingProduct == billingProduct && s.TalkProduct == talkProduct);
    }

    public int GetRoomsCount()
    {
        // Subscriptions without Resources are skipped rather than counted as zero.
        return Subscriptions?
               .Where(s => s.Resources != null)
               .Sum(s => s.Resources.RoomsCount) ?? 0;
    }

    public int GetUsersCount()
    {
        return Subscriptions?
               .Where(s => s.Resources != null)
               .Sum(s => s.Resources.UsersCount) ?? 0;
    }

    public int GetKiosksCount()
    {
        return Subscriptions?
               .Where(s => s.Resources != null)
               .Sum(s => s.Resources.KiosksCount) ?? 0;
    }

    public int GetWebinarViewersCount()
    {
        var value = Subscriptions?
                    .Where(s => s.Resources != null)
                    .Sum(s => s.Resources.WebinarViewersCount) ?? 0;
        // Gives the per-event figure. For example, 300 viewers over 2 events gives 150, and
        // integer division makes 301 over 2 give 150 as well.
        return CalcStreamResource(GetWebinarEventsCount(), value);
    }

    public int GetWebinarSpeakersCount()
    {
        var value = Subscriptions?
                    .Where(s => s.Resources != null)
                    .Sum(s => s.Resources.WebinarSpeakersCount) ?? 0;
        return CalcStreamResource(GetWebinarEventsCount(), value);
    }

    public int GetWebinarEventsCount()
    {
        return Subscriptions?
               .Where(s => s.Resources != null)
               .Sum(s => s.Resources.WebinarEventsCount) ?? 0;
    }

    public int GetWebinarEmailsCount()
    {
        return Subscriptions?
               .Where(s => s.Resources != null)
               .Sum(s => s.Resources.WebinarEmailsCount) ?? 0;
    }

    public int GetWebinarAdditionalEmailsCount()
    {
        var parentWebinarSubscription = FindParentSubscription(BillingProduct.Stream, TalkProduct.Webinar);
        if (parentWebinarSubscription == null)
            return 0;

        // Only children of the latest-beginning root Webinar subscription count; children of any
        // earlier Webinar root are ignored.
        return Subscriptions?
               .Where(x => x.ParentId == parentWebinarSubscription.SubscriptionId && x.Modificators != null)
               .Sum(x => x.Modificators.AdditionalStreamEmails) ?? 0;
    }

    public int GetBroadcastViewersCount()
    {
        var value = Subscriptions?
                    .Where(s => s.Resources != null)
                    .Sum(s => s.Resources.BroadcastViewersCount) ?? 0;
        return CalcStreamResource(GetBroadcastEventsCount(), value);
    }

    public int GetBroadcastSpeakersCount()
    {
        var value = Subscriptions?
                    .Where(s => s.Resources != null)
                    .Sum(s => s.Resources.BroadcastSpeakersCount) ?? 0;
        return CalcStreamResource(GetBroadcastEventsCount(), value);
    }

    public int GetBroadcastEventsCount()
    {
        return Subscriptions?
               .Where(s => s.Resources != null)
               .Sum(s => s.Resources.BroadcastEventsCount) ?? 0;
    }

    public int GetBroadcastEmailsCount()
    {
        return Subscriptions?
               .Where(s => s.Resources != null)
               .Sum(s => s.Resources.BroadcastEmailsCount) ?? 0;
    }

    public int GetBroadcastAdditionalEmailsCount()
    {
        var parentBroadcastSubscription = FindParentSubscription(BillingProduct.Stream, TalkProduct.Broadcast);
        if (parentBroadcastSubscription == null)
            return 0;

        return Subscriptions?
               .Where(x => x.ParentId == parentBroadcastSubscription.SubscriptionId && x.Modificators != null)
               .Sum(x => x.Modificators.AdditionalStreamEmails) ?? 0;
    }

    public bool HasIncludeKiosk()
    {
        // The property pattern is false when Modificators is null, so no null check is needed.
        return Subscriptions != null && Subscriptions.Any(s => s.Modificators is {IncludeKiosk: true});
    }

    public bool HasIncludeSip()
    {
        return Subscriptions != null && Subscriptions.Any(s => s.Modificators is {IncludeSip: true});
    }

    private int CalcStreamResource(int eventsCount, int resourceCount)
    {
        // With no events there is no per-event figure, and this also avoids dividing by zero.
        if (eventsCount == 0)
            return 0;

        return resourceCount / eventsCount;
    }
}

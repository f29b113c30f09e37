/*
 * Wraps a set of billing subscriptions picked by one of two factories and answers queries over
 * them: parent, manual, stream and messenger subscriptions, summed resources, extra stream e-mails
 * and the derived stream parameters. Besides the filtered Subscriptions list, the constructor
 * keeps a history of ended subscriptions taken from the full unfiltered input, and only
 * IncludeMessenger reads it. When a factory gets null input, Subscriptions is null, so every query
 * guards it with ?. and returns 0, false, null or an empty sequence. FindParent* use
 * LastOrDefault, so which match they return depends on the order the factory produced.
 */
using System.Collections.Generic;
using System.Linq;

using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;

public class BillingSubscriptionsBatch
{
    /// <summary>
    /// Subscriptions whose EndDate is before the moment of construction; never null, since a null
    /// input gives an empty list.
    /// </summary>
    private readonly List<BillingSubscription> _subscriptionsHistory;

    protected BillingSubscriptionsBatch(List<BillingSubscription> subscriptions, List<BillingSubscription> allDomainSubscriptions)
    {
        Subscriptions = subscriptions;
        // History is built from allDomainSubscriptions, not from the filtered list, so
        // subscriptions that failed the factory filter still count.
        _subscriptionsHistory = GetSubscriptionsHistory(allDomainSubscriptions) ?? [];
    }

    public List<BillingSubscription> Subscriptions { get; }

    /// <summary>
    /// Keeps only IsValid subscriptions, sorted by BeginDate ascending, so a LastOrDefault lookup
    /// returns the matching subscription with the latest begin date.
    /// </summary>
    public static BillingSubscriptionsBatch CreateActual(IReadOnlyCollection<BillingSubscription>? subscriptions)
    {
        return new BillingSubscriptionsBatch(
            subscriptions?
                .Where(s => s.IsValid())
                .OrderBy(s => s.BeginDate)
                .ToList(),
            subscriptions?.ToList());
    }

    /// <summary>
    /// Keeps Active subscriptions that begin after now, grouped so all VCS ones form one group and
    /// the others group by product plus tariff, then keeps the earliest one per group. Example: two
    /// Stream subscriptions on the same tariff starting in 5 and 10 days leave only the 5-day one.
    /// The result is not sorted.
    /// </summary>
    public static BillingSubscriptionsBatch CreateFuture(IReadOnlyCollection<BillingSubscription>? subscriptions)
    {
        return new BillingSubscriptionsBatch(
            subscriptions?
                .Where(s => s.State == BillingSubscriptionState.Active && s.BeginDate != null && s.BeginDate > System.DateTime.UtcNow)
                .GroupBy(gr => gr.BillingProduct == BillingProduct.VCS ? gr.BillingProduct.ToString() : gr.BillingProduct + gr.TariffId)
                .Select(gr => gr.MinBy(x => x.BeginDate)!)
                .ToList(),
            subscriptions?.ToList());
    }

    /// <summary>
    /// Returns the last top-level VCS subscription that has a tariff.
    /// </summary>
    public BillingSubscription? FindParentVcsSubscription()
    {
        return Subscriptions
            ?.LastOrDefault(s => s.ParentId == null && s.TariffId != null && s.BillingProduct == BillingProduct.VCS);
    }

    /// <summary>
    /// Top-level Stream subscriptions with a tariff, excluding manually created ones.
    /// </summary>
    public IEnumerable<BillingSubscription> FindBillingStreamSubscriptions()
    {
        return Subscriptions
                   ?.Where(s => s.ParentId == null
                                && s != null
                                && s.TariffId != null
                                && s.BillingProduct == BillingProduct.Stream
                                && s.Source != BillingSubscriptionCreatedSource.Manual)
               ?? [];
    }

    /// <summary>
    /// Picks the trial only among the non-manual top-level stream subscriptions.
    /// </summary>
    public BillingSubscription? FindStreamTrialSubscription()
    {
        return FindBillingStreamSubscriptions()
            .FirstOrDefault(x => x.TalkProduct == TalkProduct.StreamTrial);
    }

    public IEnumerable<BillingSubscription> FindMessengerSubscriptions()
    {
        return Subscriptions
                   ?.Where(s => s != null
                                && s.TalkProduct == TalkProduct.Messenger
                                && s.BillingProduct == BillingProduct.Messenger)
               ?? [];
    }

    public BillingSubscription? FindParentSubscription(BillingProduct billingProduct, TalkProduct talkProduct)
    {
        return Subscriptions
            ?.LastOrDefault(s => s.ParentId == null
                                 && s.TariffId != null
                                 && s.BillingProduct == billingProduct
                                 && s.TalkProduct == talkProduct);
    }

    /// <summary>
    /// SingleOrDefault throws InvalidOperationException if more than one valid manual VCS
    /// subscription is present.
    /// </summary>
    public BillingSubscription? FindManualVcsSubscription()
    {
        return Subscriptions
            ?.SingleOrDefault(subscription => subscription.IsValid()
                                              && subscription is
                                              {
                                                  Source: BillingSubscriptionCreatedSource.Manual,
                                                  TalkProduct: TalkProduct.VCS,
                                              });
    }

    /// <summary>
    /// Throws like FindManualVcsSubscription when two valid manual subscriptions share the product.
    /// </summary>
    public BillingSubscription? FindManualSubscription(TalkProduct talkProduct)
    {
        return Subscriptions
            ?.SingleOrDefault(subscription => subscription.IsValid()
                                              && subscription.Source == BillingSubscriptionCreatedSource.Manual
                                              && subscription.TalkProduct == talkProduct);
    }

    public IEnumerable<BillingSubscription> FindManualSubscriptions()
    {
        return Subscriptions
                   ?.Where(subscription => subscription.IsValid()
                                           && subscription is
                                           {
                                               Source: BillingSubscriptionCreatedSource.Manual,
                                           })
               ?? [];
    }

    /// <summary>
    /// Sums the selected resource over subscriptions that carry Resources; 0 when Subscriptions is
    /// null.
    /// </summary>
    public int GetResourceCount(System.Func<BillingSubscriptionResources, int> resourceSelector)
    {
        return Subscriptions == null
            ? 0
            : Subscriptions
                .Where(s => s.Resources != null)
                .Sum(s => resourceSelector(s.Resources!));
    }

    /// <summary>
    /// Viewers per event: total viewers divided by total events with integer division, e.g. 2
    /// events and 500 viewers give 250. Products other than Broadcast and Webinar give 0.
    /// </summary>
    public int GetStreamViewersCount(TalkProduct talkProduct)
    {
        return talkProduct switch
        {
            TalkProduct.Broadcast => CalcStreamResource(GetResourceCount(resource => resource.BroadcastEventsCount), GetResourceCount(resource => resource.BroadcastViewersCount)),
            TalkProduct.Webinar   => CalcStreamResource(GetResourceCount(resource => resource.WebinarEventsCount), GetResourceCount(resource => resource.WebinarViewersCount)),
            _                         => 0,
        };
    }

    /// <summary>
    /// True only when a current subscription has the IncludeMessenger modificator and some ended
    /// subscription either had it too or had messenger available in its feature limits.
    /// </summary>
    public bool IncludeMessenger()
    {
        if (Subscriptions == null)
            return false;

        if (Subscriptions.All(x => x.Modificators?.IncludeMessenger != true))
            return false;

        return _subscriptionsHistory.Any(x => x.Modificators?.IncludeMessenger == true || x.FeatureLimits?.Messenger?.Available == true);
    }

    /// <summary>
    /// Sums AdditionalStreamEmails of the subscriptions whose ParentId is the latest webinar
    /// parent's id; 0 without a parent.
    /// </summary>
    public int GetWebinarAdditionalEmailsCount()
    {
        var parentWebinarSubscription = FindParentSubscription(BillingProduct.Stream, TalkProduct.Webinar);
        return parentWebinarSubscription == null
            ? 0
            : Subscriptions
                ?.Where(x => x.ParentId == parentWebinarSubscription.SubscriptionId && x.Modificators != null)
                .Sum(x => x.Modificators!.AdditionalStreamEmails)
          ?? 0;
    }

    /// <summary>
    /// True when all three broadcast flags or all three webinar flags are set; null features give
    /// false.
    /// </summary>
    public bool IsOldStreamTariff(TariffFeatures? features)
    {
        return
            (features?.BroadcastFeatureEnabledBroadcasts == true
             && features.BroadcastFeatureEnabledRtmpBroadcasts
             && features.BroadcastFeatureEnabledWebinars)
            || (features?.WebinarFeatureEnabledBroadcasts == true
                && features.WebinarFeatureEnabledRtmpBroadcasts
                && features.WebinarFeatureEnabledWebinars);
    }

    /// <summary>
    /// Event counts are totals across subscriptions, while participant and speaker counts are
    /// turned into per-event values by dividing by those totals.
    /// </summary>
    public BillingStreamParamSet GetStreamParams(bool isOldStreamTariff, bool includeWebinarInTariff, bool includeBroadcastInTariff)
    {
        var includeWebinar = includeWebinarInTariff || isOldStreamTariff;
        var includeBroadcast = includeBroadcastInTariff || isOldStreamTariff;

        var webinarMaxEventsCount = Subscriptions
                                        ?.Where(s => s.Resources != null)
                                        .Sum(s => s.Resources!.WebinarEventsCount)
                                    ?? 0;
        var broadcastMaxEventsCount = Subscriptions
                                          ?.Where(s => s.Resources != null)
                                          .Sum(s => s.Resources!.BroadcastEventsCount)
                                      ?? 0;
        var webinarParticipantCount = Subscriptions
                                          ?.Where(s => s.Resources != null)
                                          .Sum(s => s.Resources!.WebinarViewersCount)
                                      ?? 0;
        // Example: 2 webinar events and 600 viewers give 300 participants.
        webinarParticipantCount = CalcStreamResource(webinarMaxEventsCount, webinarParticipantCount);

        var broadcastParticipantCount = Subscriptions
                                            ?.Where(s => s.Resources != null)
                                            .Sum(s => s.Resources!.BroadcastViewersCount)
                                        ?? 0;
        broadcastParticipantCount = CalcStreamResource(broadcastMaxEventsCount, broadcastParticipantCount);

        var broadcastSpeakersCount = Subscriptions
                                         ?.Where(s => s.Resources != null)
                                         .Sum(s => s.Resources!.BroadcastSpeakersCount)
                                     ?? 0;
        broadcastSpeakersCount = CalcStreamResource(broadcastMaxEventsCount, broadcastSpeakersCount);

        var webinarSpeakersCount = Subscriptions
                                       ?.Where(s => s.Resources != null)
                                       .Sum(s => s.Resources!.WebinarSpeakersCount)
                                   ?? 0;
        webinarSpeakersCount = CalcStreamResource(webinarMaxEventsCount, webinarSpeakersCount);

        // For old tariffs, a missing webinar or broadcast value is filled from the other side.
        if (isOldStreamTariff)
        {
            if (webinarMaxEventsCount == 0 && broadcastMaxEventsCount != 0)
                webinarMaxEventsCount = broadcastMaxEventsCount;

            // Uses the webinar participant count before the 300 cap below. Example: webinar 4
            // events and broadcast 0 give broadcast 4; with both non-zero and more than 300
            // webinar participants, broadcast becomes the sum of both.
            if (broadcastMaxEventsCount == 0 || webinarParticipantCount > 300)
            {
                if (webinarMaxEventsCount != 0)
                    broadcastMaxEventsCount = broadcastMaxEventsCount + webinarMaxEventsCount;
            }

            if (broadcastParticipantCount == 0 && webinarParticipantCount != 0)
                broadcastParticipantCount = webinarParticipantCount;

            if (webinarParticipantCount == 0 && broadcastParticipantCount != 0)
                webinarParticipantCount = broadcastParticipantCount;

            if (webinarSpeakersCount == 0 && broadcastSpeakersCount != 0)
                webinarSpeakersCount = broadcastSpeakersCount;
            // Replaces the summed broadcast speakers with a tier from broadcast participants, e.g.
            // 3500 gives 30.
            broadcastSpeakersCount = broadcastParticipantCount switch
            {
                >= 5000 => 50,
                >= 3000 => 30,
                >= 1000 => 15,
                _       => 10,
            };
        }

        // The caps apply to every tariff and run after the old-tariff copying, so a broadcast
        // value copied from 400 webinar participants stays 400 while the webinar value drops to
        // 300.
        webinarParticipantCount = webinarParticipantCount > 300 ? 300 : webinarParticipantCount;
        webinarSpeakersCount = webinarSpeakersCount > 30 ? 30 : webinarSpeakersCount;

        return new BillingStreamParamSet(includeWebinar, includeBroadcast, broadcastMaxEventsCount, webinarMaxEventsCount, broadcastParticipantCount, webinarParticipantCount, broadcastSpeakersCount, webinarSpeakersCount, isOldStreamTariff);
    }

    /// <summary>
    /// Same as the webinar variant but for the latest broadcast parent.
    /// </summary>
    public int GetBroadcastAdditionalEmailsCount()
    {
        var parentBroadcastSubscription = FindParentSubscription(BillingProduct.Stream, TalkProduct.Broadcast);
        return parentBroadcastSubscription == null
            ? 0
            : Subscriptions
                ?.Where(x => x.ParentId == parentBroadcastSubscription.SubscriptionId && x.Modificators != null)
                .Sum(x => x.Modificators!.AdditionalStreamEmails)
          ?? 0;
    }

    /// <summary>
    /// False when Subscriptions is null or no subscription with modificators satisfies the
    /// selector.
    /// </summary>
    public bool HasModificator(System.Func<BillingSubscriptionModificators, bool> modificatorSelector)
    {
        return Subscriptions
                   ?.Any(s => s.Modificators != null && modificatorSelector(s.Modificators)) == true;
    }

    /// <summary>
    /// Zero events return 0 instead of dividing by zero; division truncates, so 3 events and 1000
    /// give 333.
    /// </summary>
    private int CalcStreamResource(int eventsCount, int resourceCount)
    {
        if (eventsCount == 0)
            return 0;
        return resourceCount / eventsCount;
    }

    /// <summary>
    /// Compares against the current UTC time, so the history depends on when the batch is created.
    /// </summary>
    private static List<BillingSubscription>? GetSubscriptionsHistory(IEnumerable<BillingSubscription>? subscriptions)
    {
        return subscriptions?
            .Where(x => x.EndDate < System.DateTime.UtcNow)
            .ToList();
    }
}

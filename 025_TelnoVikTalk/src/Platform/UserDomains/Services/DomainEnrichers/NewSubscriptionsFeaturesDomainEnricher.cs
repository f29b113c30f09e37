/*
 * Builds a domain's feature set from its billing subscriptions and applies it to the domain, but
 * only when the domain uses the new subscriptions scheme. GetEnrichedFeatures starts from the
 * parent VCS tariff (or the "free" tariff), adds stream tariff limits and manual subscription
 * limits, and then raises counts from purchased resources and modificators. It fills defaults and
 * merges in the domain's own feature options. It then adds tariff dates, switches webinar and
 * broadcast on or off against the current UTC time, and adjusts calendar settings. EnrichAsync
 * stores the result and copies VCS end dates onto the domain.
 */
using Backyard.Extentions;

using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;
using TelnoVik.Talk.Platform.Billing.Tariffs.Services;
using TelnoVik.Talk.Platform.UserDomains.Configuration.Calendar;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Services.DomainEnrichers;

/// <summary>
/// Implements both enricher interfaces with one pipeline, so GetEnrichedFeatures can also be called
/// on its own to compute features without writing them to the domain.
/// </summary>
public class NewSubscriptionsFeaturesDomainEnricher : INewDomainFeaturesEnricher, IDomainEnricher
{
    public NewSubscriptionsFeaturesDomainEnricher(ICachedTariffsService tariffsService, IStreamTariffDatesApplier streamTariffDatesApplier)
    {
        _tariffsService = tariffsService;
        _streamTariffDatesApplier = streamTariffDatesApplier;
    }

    public async Task EnrichAsync(UserDomain domain)
    {
        // Domains on the old scheme are left untouched: no features, tariff dates or end dates are
        // changed here.
        if (!domain.EnableNewSubscriptionsScheme)
        {
            return;
        }

        //Все подписочные настройки тарификации домена устанавливаются именно такими
        var features = await GetEnrichedFeatures(domain);
        // Features are stored before the end dates and the second date pass, so the applier call
        // below works on the domain's stored features, not on a separate copy.
        domain.SetFeatures(features);

        // End dates come from the raw subscription cache, independent of the features just
        // computed.
        ApplyVcsTariffEndDate(domain);

        // Tariff dates were already applied inside GetEnrichedFeatures. This runs the applier
        // again against domain.Features with a freshly built batch of actual subscriptions.
        await _streamTariffDatesApplier.ApplyStreamTariffsDates(
            domain.Id,
            domain.Features,
            domain.SubscriptionsCache,
            BillingSubscriptionsBatch.CreateActual(domain.SubscriptionsCache?.Subscriptions));
    }

    /// <summary>
    /// Only active top-level (ParentId == null) VCS subscriptions count. The demo date also
    /// requires the "Manual" source, while the general tariff date takes any source.
    /// </summary>
    private static void ApplyVcsTariffEndDate(UserDomain domain)
    {
        var subscriptions = domain.SubscriptionsCache?.Subscriptions;
        // EndDate is nullable, so LINQ Max on an empty or null set yields null rather than
        // throwing.
        var demoTariffEndDate = subscriptions?.
            Where(s => s.ParentId == null && s is
            {
                State: BillingSubscriptionState.Active,
                BillingProduct: BillingProduct.VCS,
                Source: "Manual",
            })
            .Max(s => s.EndDate);
        // Called even when the result is null, so a domain without a matching manual subscription
        // gets its demo date set to null.
        domain.SetDemoTariffValidUntil(demoTariffEndDate);

        var tariffMaxEnd = subscriptions?.
                               Where(s => s.ParentId == null && s is
                               {
                                   State: BillingSubscriptionState.Active,
                                   BillingProduct: BillingProduct.VCS,
                               })
                               .Max(s => s.EndDate);
        // Unlike the demo date, the tariff date is only written when some subscription matched;
        // otherwise the domain keeps its previous value.
        if (tariffMaxEnd.HasValue)
        {
            domain.SetTariffValidUntil(tariffMaxEnd.Value);
        }
    }

    /// <summary>
    /// Order matters. ApplyStreamTariffDates needs result.Stream.Webinar and Broadcast, which
    /// MakeTariffFeaturesAsync creates. ApplyStreamEnabledOptions then reads the end dates that
    /// step just set.
    /// </summary>
    public async Task<DomainFeatures> GetEnrichedFeatures(UserDomain domain)
    {
        var actualSubscriptions = BillingSubscriptionsBatch.CreateActual(domain.SubscriptionsCache?.Subscriptions);
        var result = await MakeTariffFeaturesAsync(domain, actualSubscriptions);
        SubscriptionsFeaturesDomainEnricher.SetUserAttributesAvailable(result);

        await ApplyStreamTariffDates(domain, actualSubscriptions, result);

        ApplyStreamEnabledOptions(result);
        ApplySanitization(result);
        return result;
    }

    private static void ApplyStreamEnabledOptions(DomainFeatures features)
    {
        // A sub-feature counts as active only if it is available and its end date has not passed.
        // For example, a webinar whose EndTariffDate was yesterday is switched off here even
        // though Available is true.
        var isWebinarActive = features.Stream.Webinar?.Available == true && features.Stream.Webinar.EndTariffDate >= DateTime.UtcNow;
        var isBroadcastActive = features.Stream.Broadcast?.Available == true && features.Stream.Broadcast.EndTariffDate >= DateTime.UtcNow;

        // AutoModeEnabled is only ever set to true here and never reset. If neither sub-feature is
        // active, it keeps whatever value the merge produced.
        if (isWebinarActive || isBroadcastActive)
        {
            features.Stream.AutoModeEnabled = true;
        }

        if (isWebinarActive)
        {
            features.Stream.Webinar?.Activate();
        }
        else
        {
            features.Stream.Webinar?.SwitchOff();
        }

        if (isBroadcastActive)
        {
            features.Stream.Broadcast?.Activate();
        }
        else
        {
            features.Stream.Broadcast?.SwitchOff();
        }
    }

    /// <summary>
    /// Runs after FeaturePipeline.Merge and overwrites the merged Broadcast and Webinar settings.
    /// It builds them from the summed nested limits, using default limits when none were
    /// accumulated, together with the domain's options.
    /// </summary>
    private static void ApplyStreamNestedFeatures(DomainFeatures features, DomainFeatureLimits limits, DomainFeatureOptions options)
    {
        features.Stream.Broadcast = BroadcastFeatureSettings.Create(limits.Broadcast ?? BroadcastFeatureLimit.CreateDefault(), options.Broadcast);
        features.Stream.Webinar = WebinarFeatureSettings.Create(limits.Webinar ?? WebinarFeatureLimit.CreateDefault(), options.Webinar);
        features.Stream.BroadcastEmailsUpdatedAt = options.Stream.BroadcastEmailsUpdatedAt;
        features.Stream.WebinarEmailsUpdatedAt = options.Stream.WebinarEmailsUpdatedAt;
    }

    /// <summary>
    /// When external calendars are disabled, any integration settings that are not the Talk kind
    /// are replaced with fresh Talk settings. Settings that are already the Talk kind are kept as
    /// they are.
    /// </summary>
    private static void ApplySanitization(DomainFeatures resultFeatures)
    {
        var calendarFeatures = resultFeatures.Calendars;

        if (calendarFeatures is { EnableExternalCalendars: false, IntegrationSettings: not TalkCalendarIntegrationSettings })
        {
            resultFeatures.Calendars.SetIntegrationSettings(TalkCalendarIntegrationSettings.Create());
        }
    }

    private async Task ApplyStreamTariffDates(UserDomain domain, BillingSubscriptionsBatch actualSubscriptions, DomainFeatures result)
    {
        ApplyManualStreamSubscriptionDates(actualSubscriptions, result);
        // Manual dates are written first and the applier runs after, so the applier sees, and may
        // overwrite, the manual dates.
        await _streamTariffDatesApplier.ApplyStreamTariffsDates(domain.Id, result, domain.SubscriptionsCache, actualSubscriptions);
    }

    private static void ApplyManualStreamSubscriptionDates(BillingSubscriptionsBatch actualSubscriptions, DomainFeatures result)
    {
        // For each of the three products, a manual subscription sets the start and end dates only
        // when its own limits mark that product available. BeginDate and EndDate must then be
        // non-null, or Nullable.Value throws.
        var streamManualSubscription = actualSubscriptions.FindManualSubscription(TalkProduct.Stream);
        if (streamManualSubscription?.FeatureLimits?.Stream?.Available == true)
        {
            result.Stream.StartTariffDate = streamManualSubscription.BeginDate!.Value;
            result.Stream.EndTariffDate = streamManualSubscription.EndDate!.Value;
        }

        var webinarManualSubscription = actualSubscriptions.FindManualSubscription(TalkProduct.Webinar);
        if (webinarManualSubscription?.FeatureLimits?.Webinar?.Available == true)
        {
            result.Stream.Webinar.StartTariffDate = webinarManualSubscription.BeginDate!.Value;
            result.Stream.Webinar.EndTariffDate = webinarManualSubscription.EndDate!.Value;
        }

        var broadcastManualSubscription = actualSubscriptions.FindManualSubscription(TalkProduct.Broadcast);

        if (broadcastManualSubscription?.FeatureLimits?.Broadcast?.Available == true)
        {
            result.Stream.Broadcast.StartTariffDate = broadcastManualSubscription.BeginDate!.Value;
            result.Stream.Broadcast.EndTariffDate = broadcastManualSubscription.EndDate!.Value;
        }
    }

    /// <summary>
    /// Limits are built in layers. The VCS tariff base comes first, then each stream tariff is
    /// summed in, then each manual subscription's limits. Resource-based dynamic limits are applied
    /// to that sum in place, and only then are defaults filled and domain options merged.
    /// </summary>
    private async Task<DomainFeatures> MakeTariffFeaturesAsync(UserDomain domain, BillingSubscriptionsBatch actualSubscriptions)
    {
        var manualVcsSubs = actualSubscriptions.FindManualVcsSubscription();
        // hasActiveManualSubscription changes later steps: it can drop a trial base tariff, skip
        // the "free" fallback, and make conference duration unlimited.
        bool hasActiveManualSubscription = manualVcsSubs != null;

        var resultingFeatureLimits = await ApplyVcsTariff(actualSubscriptions, hasActiveManualSubscription);

        resultingFeatureLimits = await ApplyStreamTariffs(actualSubscriptions, resultingFeatureLimits);

        foreach (var manualSubscription in actualSubscriptions.FindManualSubscriptions())
        {
            // Summation goes through the helper so Broadcast and Webinar limits are combined as
            // well as the top-level limits.
            resultingFeatureLimits = SummarizeIncludingStreamNestedLimits(resultingFeatureLimits, manualSubscription.FeatureLimits);
        }

        await ApplyDynamicTariffLimits(actualSubscriptions, hasActiveManualSubscription, resultingFeatureLimits);

        FeaturePipeline.FillDefaults(resultingFeatureLimits);
        var result = FeaturePipeline.Merge(resultingFeatureLimits, domain.FeatureOptions);
        ApplyStreamNestedFeatures(result, resultingFeatureLimits, domain.FeatureOptions);
        return result;
    }

    private async Task ApplyDynamicTariffLimits(BillingSubscriptionsBatch actualSubscriptions, bool hasActiveManualSubscription, DomainFeatureLimits resultingFeatureLimits)
    {
        await ApplyDynamicVcsLimits(actualSubscriptions, hasActiveManualSubscription, resultingFeatureLimits);
        await ApplyDynamicStreamLimits(actualSubscriptions, resultingFeatureLimits);
    }

    private async Task ApplyDynamicStreamLimits(BillingSubscriptionsBatch actualSubscriptions, DomainFeatureLimits resultingFeatureLimits)
    {
        var billingStreamSubscriptions = actualSubscriptions.FindBillingStreamSubscriptions();

        foreach (var subscriptionWithoutLimits in billingStreamSubscriptions)
        {
            // Only subscriptions without their own limits but with a tariff id are used here.
            // Their tariff's limits decide which stream parameters the batch contributes.
            if (subscriptionWithoutLimits.FeatureLimits == null && subscriptionWithoutLimits.TariffId != null)
            {
                var tariffLimits = (await _tariffsService.GetTariffById(subscriptionWithoutLimits.TariffId)).FeatureLimits;
                ApplyStreamDynamicTariffLimits(actualSubscriptions, resultingFeatureLimits, tariffLimits);
            }
        }
    }

    private async Task ApplyDynamicVcsLimits(BillingSubscriptionsBatch actualSubscriptions, bool hasActiveManualSubscription, DomainFeatureLimits resultingFeatureLimits)
    {
        if (hasActiveManualSubscription)
        {
            // Set before the tariff lookup, so it still applies when GetVcsTariff returns null and
            // the method exits early.
            resultingFeatureLimits.Conferencing.MaxConferenceDurationMinutes = NumberLimit.Unlimited;
        }

        var tariff = await GetVcsTariff(actualSubscriptions, hasActiveManualSubscription);
        if (tariff == null)
        {
            return;
        }

        // A kiosk is available if it already was, if a modificator includes it, or if kiosks were
        // bought. For example, a previous max of 2 and 5 purchased kiosks give maxKioskCount 5.
        resultingFeatureLimits.Kiosk = new KioskFeatureLimit(
            available: resultingFeatureLimits.Kiosk?.Available == true || actualSubscriptions.HasModificator(m => m.IncludeKiosk) || actualSubscriptions.GetResourceCount(r => r.KiosksCount) > 0,
            maxKioskCount: Math.Max(resultingFeatureLimits.Kiosk?.MaxKioskCount ?? 0, actualSubscriptions.GetResourceCount(r => r.KiosksCount)));

        // Each conference limit is combined with the tariff-specific value through NumberLimit.Max
        // rather than replaced.
        resultingFeatureLimits.Conferencing.MaxAllConferencesUsersCount = resultingFeatureLimits.Conferencing.MaxAllConferencesUsersCount.Max(GetMaxAllConferencesUsersCount(tariff, actualSubscriptions));
        resultingFeatureLimits.Conferencing.MaxConferencesCount = resultingFeatureLimits.Conferencing.MaxConferencesCount.Max(GetMaxConferencesCount(tariff, actualSubscriptions));

        resultingFeatureLimits.Recording ??= new RecordingFeatureLimit();
        // Availability can only be turned on here. MaxThreadCount is computed after the conference
        // limits above have been updated, because it reads them.
        resultingFeatureLimits.Recording.Available = resultingFeatureLimits.Recording.Available || GetIncludeRecording(tariff, actualSubscriptions);
        resultingFeatureLimits.Recording.MaxThreadCount = GetMaxRecordingThreadCount(tariff, resultingFeatureLimits);
        // The recording size is assigned outright from the tariff rule, replacing any size that
        // was summed from other subscriptions.
        resultingFeatureLimits.Recording.MaxRecordingsSize = GetMaxRecordingsSize(tariff, actualSubscriptions);

        resultingFeatureLimits.Whiteboard ??= new WhiteboardFeatureLimit();
        // A trial tariff or an unlimited-whiteboards modificator makes the license count
        // unlimited. Otherwise purchased licenses raise it, and a count of zero leaves it
        // unchanged.
        if (actualSubscriptions.HasModificator(x => x.UnlimitedWhiteboards) || TariffName.IsTrial(tariff.NamedId))
        {
            resultingFeatureLimits.Whiteboard.LicenseCount = NumberLimit.Unlimited;
        }
        else
        {
            var licenseCount = actualSubscriptions.GetResourceCount(r => r.WhiteboardLicenseCount);
            if (licenseCount > 0)
            {
                resultingFeatureLimits.Whiteboard.LicenseCount = resultingFeatureLimits.Whiteboard.LicenseCount.Max(NumberLimit.Limited(licenseCount));
            }
        }

        resultingFeatureLimits.ClientsTelemetry ??= ClientsTelemetryFeatureLimit.CreateDefault();
        // The compound OR means these flags can be switched on by modificators but never switched
        // off here.
        resultingFeatureLimits.ClientsTelemetry.Available |= actualSubscriptions.HasModificator(x => x.IncludeClientsTelemetry);
        resultingFeatureLimits.Dlp ??= DlpFeatureLimit.CreateDefault();
        resultingFeatureLimits.Dlp.Available |= actualSubscriptions.HasModificator(x => x.IncludeDlp);
        resultingFeatureLimits.Messenger ??= MessengerFeatureLimit.CreateDefault();
        resultingFeatureLimits.Messenger.Available |= actualSubscriptions.IncludeMessenger();

        var deepFakeDetectionsCount = actualSubscriptions.GetResourceCount(r => r.DeepFakeDetectionsCount);
        if (deepFakeDetectionsCount > 0)
        {
            resultingFeatureLimits.DeepFakeDetector ??= DeepFakeDetectorFeatureLimit.CreateDefault();
            resultingFeatureLimits.DeepFakeDetector.Available = true;
            // An unlimited existing limit is treated as 0 before taking the maximum. For example,
            // an unlimited limit with 5 purchased detections becomes a limit of 5.
            var oldLimit = resultingFeatureLimits.DeepFakeDetector.MaxDetectionsCount.IsUnlimited ? 0 : resultingFeatureLimits.DeepFakeDetector.MaxDetectionsCount.Limit;
            resultingFeatureLimits.DeepFakeDetector.MaxDetectionsCount = NumberLimit.FromNumber(Math.Max(oldLimit, deepFakeDetectionsCount));
        }

        resultingFeatureLimits.Transcribing ??= TranscribingFeatureLimit.CreateDefault();
        // Diarization is turned on when transcription is available and at least one kiosk is
        // allowed.
        resultingFeatureLimits.Transcribing.DiarizationAvailable |= resultingFeatureLimits is { Transcribing.Available: true, Kiosk.MaxKioskCount: > 0 };

        resultingFeatureLimits.GuestAccess ??= GuestAccessFeatureLimit.CreateDefault();
        // Guest access is assigned, not OR-ed. It follows the messenger's availability and its
        // GuestAccess flag, whatever value it had before.
        resultingFeatureLimits.GuestAccess.Available = resultingFeatureLimits.Messenger.Available && resultingFeatureLimits.Messenger.GuestAccess;
    }

    private async Task<DomainFeatureLimits> ApplyStreamTariffs(BillingSubscriptionsBatch subscriptions, DomainFeatureLimits resultingFeatureLimits)
    {
        foreach (var subscription in subscriptions.FindBillingStreamSubscriptions())
        {
            var featureLimits = subscription.FeatureLimits;
            var tariffId = subscription.TariffId;
            // A subscription's own limits take precedence; the tariff's limits are fetched only
            // when it has none.
            if (featureLimits == null && tariffId != null)
            {
                featureLimits = (await _tariffsService.GetTariffById(tariffId)).FeatureLimits;
            }

            if (featureLimits == null)
            {
                continue;
            }

            // DeepClone keeps the in-place changes made by later steps on a copy, not on the
            // limits object the tariffs service returned.
            resultingFeatureLimits = SummarizeIncludingStreamNestedLimits(resultingFeatureLimits, featureLimits.DeepClone());
        }

        return resultingFeatureLimits;
    }

    private static DomainFeatureLimits SummarizeIncludingStreamNestedLimits(DomainFeatureLimits first, DomainFeatureLimits second)
    {
        var result = FeaturePipeline.Summarize(first, second);
        result.Broadcast = first.Broadcast.Summarize(second.Broadcast);
        result.Webinar = first.Webinar.Summarize(second.Webinar);
        return result;
    }

    private static void ApplyStreamDynamicTariffLimits(BillingSubscriptionsBatch subscriptions, DomainFeatureLimits resultingFeatureLimits, DomainFeatureLimits tariffLimits)
    {
        // Browser conferences are included when either the webinar or the broadcast limit enables
        // all three event types: webinars, broadcasts and RTMP broadcasts.
        var includeBrowserConferences = tariffLimits.Webinar?.EnabledEventTypes is
            {
                EnabledWebinars: true,
                EnabledBroadcasts: true,
                EnabledRtmpBroadcasts: true,
            }
            || tariffLimits.Broadcast?.EnabledEventTypes is
            {
                EnabledBroadcasts: true, EnabledWebinars: true, EnabledRtmpBroadcasts: true,
            };
        var streamParams = subscriptions.GetStreamParams(
            includeBrowserConferences,
            tariffLimits.Webinar?.Available ?? false,
            tariffLimits.Broadcast?.Available ?? false);

        if (streamParams.IncludeWebinar || streamParams.IncludeBroadcast)
        {
            resultingFeatureLimits.Stream ??= new StreamFeatureLimit(true);
        }

        // When the batch grants webinars but the tariff defines no webinar limit, a fresh
        // available limit is assigned. This replaces any webinar limit summed so far, and the
        // Math.Max lines below then fill in counts from the stream parameters.
        if (streamParams.IncludeWebinar && tariffLimits.Webinar == null)
        {
            resultingFeatureLimits.Webinar = new WebinarFeatureLimit(true);
        }

        if (streamParams.IncludeBroadcast && tariffLimits.Broadcast == null)
        {
            resultingFeatureLimits.Broadcast = new BroadcastFeatureLimit(true);
        }

        // From here on every count is raised to at least the batch-derived value and is never
        // lowered.
        resultingFeatureLimits.Webinar ??= new WebinarFeatureLimit();
        resultingFeatureLimits.Webinar.MaxStreamsCount = Math.Max(resultingFeatureLimits.Webinar.MaxStreamsCount, streamParams.WebinarMaxStreamsCount);
        resultingFeatureLimits.Webinar.MaxSpeakersCount = Math.Max(resultingFeatureLimits.Webinar.MaxSpeakersCount, streamParams.WebinarMaxSpeakersCount);
        resultingFeatureLimits.Webinar.MaxViewersPerStream = Math.Max(resultingFeatureLimits.Webinar.MaxViewersPerStream, streamParams.WebinarMaxViewersCount);
        resultingFeatureLimits.Webinar.MaxColdEmailsPerTariff = Math.Max(resultingFeatureLimits.Webinar.MaxColdEmailsPerTariff, subscriptions.GetResourceCount(r => r.WebinarEmailsCount));
        resultingFeatureLimits.Webinar.AdditionalColdEmailsPerTariff = Math.Max(resultingFeatureLimits.Webinar.AdditionalColdEmailsPerTariff, subscriptions.GetWebinarAdditionalEmailsCount());

        // Broadcast counts follow the same raise-only rule, using the broadcast resource and
        // additional-email counts.
        resultingFeatureLimits.Broadcast ??= new BroadcastFeatureLimit();
        resultingFeatureLimits.Broadcast.MaxStreamsCount = Math.Max(resultingFeatureLimits.Broadcast.MaxStreamsCount, streamParams.BroadcastMaxStreamsCount);
        resultingFeatureLimits.Broadcast.MaxSpeakersCount = Math.Max(resultingFeatureLimits.Broadcast.MaxSpeakersCount, streamParams.BroadcastMaxSpeakersCount);
        resultingFeatureLimits.Broadcast.MaxViewersPerStream = Math.Max(resultingFeatureLimits.Broadcast.MaxViewersPerStream, streamParams.BroadcastMaxViewersCount);
        resultingFeatureLimits.Broadcast.MaxColdEmailsPerTariff = Math.Max(resultingFeatureLimits.Broadcast.MaxColdEmailsPerTariff, subscriptions.GetResourceCount(r => r.BroadcastEmailsCount));
        resultingFeatureLimits.Broadcast.AdditionalColdEmailsPerTariff = Math.Max(resultingFeatureLimits.Broadcast.AdditionalColdEmailsPerTariff, subscriptions.GetBroadcastAdditionalEmailsCount());
    }

    private async Task<DomainFeatureLimits> ApplyVcsTariff(BillingSubscriptionsBatch actualSubscriptions, bool hasActiveManualSubscription)
    {
        var resultingFeatureLimits = new DomainFeatureLimits();
        var tariff = await GetVcsTariff(actualSubscriptions, hasActiveManualSubscription);
        // A trial tariff is skipped when a manual VCS subscription is active, leaving an empty
        // limits object as the base. Any other found tariff is cloned because the caller mutates
        // the result.
        if (tariff != null && !(TariffName.IsTrial(tariff.NamedId) && hasActiveManualSubscription))
        {
            resultingFeatureLimits = tariff.FeatureLimits.DeepClone();
        }

        return resultingFeatureLimits;
    }

    /// <summary>
    /// Uses the parent VCS subscription's tariff. If there is none, it falls back to the "free"
    /// tariff current at UtcNow, but only without an active manual subscription. So the result is
    /// null when there is a manual subscription and no parent.
    /// </summary>
    private async Task<Tariff> GetVcsTariff(BillingSubscriptionsBatch actualSubscriptions, bool hasActiveManualSubscription)
    {
        var parentVcsSubscription = actualSubscriptions.FindParentVcsSubscription();
        var tariff = parentVcsSubscription != null ? await _tariffsService.GetTariffById(parentVcsSubscription.TariffId) : null;
        if (tariff == null && !hasActiveManualSubscription)
        {
            tariff = await _tariffsService.GetTariffByNamedId("free", DateTime.UtcNow);
        }

        return tariff;
    }

    /// <summary>
    /// The "free" tariff gets zero storage and "prof" gets ten units per purchased room; for
    /// example, 3 rooms give 30. Any other tariff is unlimited.
    /// </summary>
    private static NumberLimit GetMaxRecordingsSize(Tariff tariff, BillingSubscriptionsBatch subscriptions)
    {
        if (tariff.HasNamedId("free"))
        {
            return NumberLimit.Zero;
        }

        if (tariff.HasNamedId("prof"))
        {
            return NumberLimit.FromNumber(subscriptions.GetResourceCount(r => r.RoomsCount) * 10);
        }

        return NumberLimit.Unlimited;
    }

    /// <summary>
    /// Recording is included for every tariff except "prof" with no purchased rooms.
    /// </summary>
    private static bool GetIncludeRecording(Tariff tariff, BillingSubscriptionsBatch subscriptions)
    {
        if (tariff.HasNamedId("free"))
        {
            return true;
        }

        if (tariff.HasNamedId("prof"))
        {
            return subscriptions.GetResourceCount(r => r.RoomsCount) > 0;
        }

        return true;
    }

    /// <summary>
    /// Only "corporate" is capped by purchased users, for example 120 users giving 120. Every other
    /// tariff, "free" included, yields unlimited.
    /// </summary>
    private static NumberLimit GetMaxAllConferencesUsersCount(Tariff tariff, BillingSubscriptionsBatch subscriptions)
    {
        if (tariff.HasNamedId("free"))
        {
            return NumberLimit.Unlimited;
        }

        if (tariff.HasNamedId("corporate"))
        {
            return NumberLimit.FromNumber(subscriptions.GetResourceCount(r => r.UsersCount));
        }

        return NumberLimit.Unlimited;
    }

    /// <summary>
    /// "free" and trial tariffs keep their own conference count. Other non-corporate tariffs get
    /// one conference per purchased room, for example 4 rooms giving 4. "corporate" is unlimited.
    /// </summary>
    private static NumberLimit GetMaxConferencesCount(Tariff tariff, BillingSubscriptionsBatch subscriptions)
    {
        if (tariff.HasNamedId("free") || TariffName.IsTrial(tariff.NamedId))
        {
            return tariff.FeatureLimits.Conferencing.MaxConferencesCount;
        }

        if (!tariff.HasNamedId("corporate"))
        {
            return NumberLimit.FromNumber(subscriptions.GetResourceCount(r => r.RoomsCount));
        }

        return NumberLimit.Unlimited;
    }

    /// <summary>
    /// Recording must be non-null here; ApplyDynamicVcsLimits creates it first. Non-corporate
    /// tariffs allow one thread per conference. Corporate allows a tenth of the all-conference user
    /// limit, for example 250 users giving a candidate of 25, combined through NumberLimit.Max.
    /// </summary>
    private static NumberLimit GetMaxRecordingThreadCount(Tariff tariff, DomainFeatureLimits features)
    {
        if (!tariff.HasNamedId("corporate"))
        {
            return features.Recording!.MaxThreadCount.Max(features.Conferencing.MaxConferencesCount);
        }

        return features.Recording!.MaxThreadCount.Max(features.Conferencing.MaxAllConferencesUsersCount / 10);
    }

    /// <summary>
    /// Used for tariff lookups by id and by named id.
    /// </summary>
    private readonly ICachedTariffsService _tariffsService;
    /// <summary>
    /// Called from two places, GetEnrichedFeatures and EnrichAsync.
    /// </summary>
    private readonly IStreamTariffDatesApplier _streamTariffDatesApplier;
}

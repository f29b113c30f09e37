/*
 * Recomputes a user domain's feature settings from its billing subscriptions and writes them back
 * onto the domain, but only for domains still on the old subscriptions scheme. EnrichAsync fills a
 * fresh CombinedTariffFeatures accumulator in stages. First come the domain's own manual settings,
 * where they are still valid. Then the parent VCS tariff, or the "free" tariff as a fallback, is
 * merged in, followed by the tariff of every stream subscription. Most merges OR flags together or
 * take the larger limit, so a value granted by an earlier source survives a later, smaller one.
 * The result is copied into domain.Features, the tariff end date is recomputed, and the stream
 * tariff dates applier runs last on the same batch of active subscriptions.
 */
using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;
using TelnoVik.Talk.Platform.Billing.Tariffs.Services;
using TelnoVik.Talk.Platform.UserDomains.Configuration.Calendar;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Services.DomainEnrichers;

/// <summary>
/// Keeps no per-domain state in fields: everything for one call lives in a local
/// CombinedTariffFeatures, and the two readonly services are the only members the instance holds.
/// </summary>
public class SubscriptionsFeaturesDomainEnricher : IDomainEnricher
{
    /// <summary>
    /// Receives the cached tariff lookup used by both tariff merge steps, and the applier that
    /// finishes stream tariff dates once features are written.
    /// </summary>
    public SubscriptionsFeaturesDomainEnricher(ICachedTariffsService tariffsService, IStreamTariffDatesApplier streamTariffDatesApplier)
    {
        _tariffsService = tariffsService;
        _streamTariffDatesApplier = streamTariffDatesApplier;
    }

    /// <summary>
    /// Mutates the given domain in place. Order: build merged features, write them into
    /// domain.Features, update the tariff end dates, then hand the updated features to the stream
    /// dates applier.
    /// </summary>
    public async Task EnrichAsync(UserDomain domain)
    {
        // Domains on the new subscriptions scheme are returned untouched; none of the feature,
        // end-date or stream-date updates below run for them.
        if (domain.EnableNewSubscriptionsScheme)
            return;

        // The subscriptions cache may be null. The batch CreateActual builds here is shared by the
        // feature merge and the stream dates applier, so both work from the same set of
        // subscriptions.
        var actualSubscriptions = BillingSubscriptionsBatch.CreateActual(domain.SubscriptionsCache?.Subscriptions);
        // Merging reads domain.Features, so it must finish before ApplyTariffFeatures starts
        // overwriting those same sections.
        var features = await MakeTariffFeaturesAsync(domain, actualSubscriptions);
        ApplyTariffFeatures(features, domain.Features);
        // MakeTariffValidUntil(domain) is evaluated as the argument, so it reads the stored
        // TariffValidUntil before ApplyTariffValidUntil replaces it.
        ApplyTariffValidUntil(MakeTariffValidUntil(domain), domain);

        // Runs after ApplyTariffFeatures, so it receives domain.Features with the webinar and
        // broadcast sections already activated or reset.
        await _streamTariffDatesApplier.ApplyStreamTariffsDates(
                                           domain.Id,
                                           domain.Features,
                                           domain.SubscriptionsCache, actualSubscriptions);
    }

    /// <summary>
    /// Builds the merged features in a fixed order: manual values from the domain first, as the
    /// baseline, then the VCS tariff and then the stream tariffs. Each tariff step reads the
    /// current accumulator values and combines them with its own, so seeding must come first.
    /// </summary>
    private async Task<CombinedTariffFeatures> MakeTariffFeaturesAsync(UserDomain domain, BillingSubscriptionsBatch actualSubscriptions)
    {
        // The nullable limits in the accumulator start at 0, not null. With no manual settings,
        // the first tariff merge therefore takes the tariff's own number.
        var features = new CombinedTariffFeatures();
        // IsTariffValid decides whether the domain's manual VCS settings count. It is also passed
        // to MakeVcsFeatures, where it blocks the free-tariff fallback and causes a trial tariff
        // to be skipped.
        if (domain.IsTariffValid)
            FillVcsFeaturesFromDomain(features, domain);
        // Stream manual values are copied when any one of the three stream sections is enabled,
        // available and inside its start/end window at this moment.
        if (WebinarHasManualFeatures(domain) || BroadcastHasManualFeatures(domain) || StreamHasManualFeatures(domain))
            FillStreamFeaturesFromDomain(features, domain);
        // Covers the case where only stream settings are manual, so the domain-report and
        // change-name flags still come from the domain. When the tariff is valid,
        // FillVcsFeaturesFromDomain has already set the same two values, and this call changes
        // nothing.
        if (domain.IsTariffValid || WebinarHasManualFeatures(domain) || BroadcastHasManualFeatures(domain) || StreamHasManualFeatures(domain))
            FillCommonFeaturesFromDomain(features, domain);
        // Runs before the stream merge. Both steps OR the domain-report and change-name flags into
        // the accumulator.
        await MakeVcsFeatures(actualSubscriptions, features, domain.IsTariffValid);
        await MakeStreamFeatures(actualSubscriptions, features);
        return features;
    }

    /// <summary>
    /// True only when the webinar section exists, is both enabled and available, and the current
    /// UTC time lies strictly between its start and end tariff dates.
    /// </summary>
    private bool WebinarHasManualFeatures(UserDomain domain)
    {
        var feature = domain.Features.Stream?.Webinar;
        if (feature == null)
            return false;
        return feature.Enabled && feature.Available && feature.StartTariffDate < DateTime.UtcNow && feature.EndTariffDate > DateTime.UtcNow;
    }

    /// <summary>
    /// The same window test as the webinar check, applied to the broadcast section.
    /// </summary>
    private bool BroadcastHasManualFeatures(UserDomain domain)
    {
        var feature = domain.Features.Stream?.Broadcast;
        if (feature == null)
            return false;
        return feature.Enabled && feature.Available && feature.StartTariffDate < DateTime.UtcNow && feature.EndTariffDate > DateTime.UtcNow;
    }

    /// <summary>
    /// Applies the same window test to the top-level stream section itself. All three checks return
    /// false when Stream is null, which is what lets FillStreamFeaturesFromDomain dereference
    /// Stream directly.
    /// </summary>
    [Obsolete("Для обратной совместимости с obsolete-параметрами, в будущем будет удален")]
    private bool StreamHasManualFeatures(UserDomain domain)
    {
        if (domain.Features.Stream == null)
            return false;
        return domain.Features.Stream.Enabled
               && domain.Features.Stream.Available
               && domain.Features.Stream.StartTariffDate < DateTime.UtcNow
               && domain.Features.Stream.EndTariffDate > DateTime.UtcNow;
    }

    /// <summary>
    /// Merges at most one VCS tariff, the one behind the parent VCS subscription. If that tariff is
    /// found, it is used, except for a trial when manual settings exist. If none is found and there
    /// are no manual settings, the "free" tariff as of now is used. If none is found and manual
    /// settings exist, nothing is merged and the manual values stand.
    /// </summary>
    private async Task MakeVcsFeatures(BillingSubscriptionsBatch subscriptions, CombinedTariffFeatures features, bool hasManualSubscription)
    {
        var vcsSubscription = subscriptions.FindParentVcsSubscription();
        var tariff = vcsSubscription != null ? (await _tariffsService.GetTariffById(vcsSubscription.TariffId)) : null;
        // The fallback applies only to domains without a valid manual tariff, so they still
        // receive free-tariff limits rather than the bare accumulator defaults.
        if (tariff == null && !hasManualSubscription)
            tariff = await _tariffsService.GetTariffByNamedId("free", DateTime.UtcNow);
        // A null lookup leaves the accumulator unchanged. A trial tariff is skipped when manual
        // settings exist, so trial limits are never merged over them.
        if (tariff == null || (TariffName.IsTrial(tariff.NamedId) && hasManualSubscription))
            return;
        FillFeaturesFromVcsTariff(features, tariff, subscriptions);
    }

    /// <summary>
    /// Merges the tariff of each stream subscription in turn. Every assignment in
    /// FillFeaturesFromStreamTariff is an OR or a maximum, with nulls handled the same way each
    /// time, so the result does not depend on the order of the subscriptions. With no stream
    /// subscriptions, nothing changes.
    /// </summary>
    private async Task MakeStreamFeatures(BillingSubscriptionsBatch subscriptions, CombinedTariffFeatures features)
    {
        var streamSubscriptions = subscriptions.FindBillingStreamSubscriptions();
        foreach (var subscription in streamSubscriptions)
        {
            var tariff = await _tariffsService.GetTariffById(subscription.TariffId);
            FillFeaturesFromStreamTariff(features, tariff, subscriptions);
        }
    }

    /// <summary>
    /// Merges one VCS tariff and the subscription batch into the accumulator. Line order matters in
    /// places: the conference limits are set before the recording thread count that reads them, the
    /// kiosk count before the kiosk flag, and both transcribing and kiosk before diarization.
    /// </summary>
    private static void FillFeaturesFromVcsTariff(CombinedTariffFeatures features, Tariff tariff, BillingSubscriptionsBatch subscriptions)
    {
        // Any merged VCS tariff turns conferencing on, whatever the manual flag was.
        features.IncludeConferencing = true;
        // GetIntMaxValue keeps null when either side is null. For example, 50 and 100 give 100,
        // but null and 100 give null.
        features.MaxConferenceUsersCount = GetIntMaxValue(features.MaxConferenceUsersCount, tariff.Features.MaxConferenceUsersCount);
        // Must run before GetMaxRecordingThreadCount, which reads this value.
        features.MaxConferencesCount = GetMaxConferencesCount(tariff, features, subscriptions);
        // Also read by GetMaxRecordingThreadCount for corporate tariffs, so it must be set first.
        features.MaxAllConferencesUsersCount = GetMaxAllConferencesUsersCount(tariff, features, subscriptions);
        features.IncludeCalls = features.IncludeCalls || tariff.Features.IncludeCalls;
        features.IncludeDomainBranding = features.IncludeDomainBranding || tariff.Features.IncludeDomainBranding;
        features.IncludeMultiScreenSharing = features.IncludeMultiScreenSharing || tariff.Features.IncludeMultiScreenSharing;
        features.IncludeSessionHalls = features.IncludeSessionHalls || tariff.Features.IncludeSessionHalls;
        features.IncludeAnonymousDisabling = features.IncludeAnonymousDisabling || tariff.Features.IncludeAnonymousDisabling;
        features.IncludePolls = features.IncludePolls || tariff.Features.IncludePolls;
        features.IncludeExternalStreaming = features.IncludeExternalStreaming || tariff.Features.IncludeExternalStreaming;
        features.Include4KConferencing = features.Include4KConferencing || tariff.Features.Include4KConferencing;
        features.Include4KScreenSharing = features.Include4KScreenSharing || tariff.Features.Include4KScreenSharing;
        features.IncludeRemoteControl = features.IncludeRemoteControl || tariff.Features.IncludeRemoteControl;
        // Replaces the manual recording flag rather than ORing with it. Only a "prof" tariff whose
        // batch has no rooms turns recording off.
        features.IncludeRecording = GetIncludeRecording(tariff, subscriptions);
        // Depends on the conference limits set just above. For example, a corporate tariff with
        // 250 all-conference users and a current thread count of 10 gives max(10, 25) = 25.
        features.MaxRecordingThreadCount = GetMaxRecordingThreadCount(tariff, features);
        // For example, a "prof" tariff with 3 rooms gives the larger of the current size and 30. A
        // "free" tariff keeps the current size, and other tariffs give null.
        features.MaxRecordingsSize = GetMaxRecordingsSize(tariff, features, subscriptions);
        // A plain Math.Max on ints. There is no null here, because the manual value defaulted to 0
        // when the section was missing.
        features.MaxRecordingDurationMinutes = Math.Max(features.MaxRecordingDurationMinutes, tariff.Features.MaxRecordingDurationMinutes);
        features.IncludeAutoMeetingRecording = features.IncludeAutoMeetingRecording || tariff.Features.IncludeAutoMeetingRecording;
        features.IncludeCloudRecording = features.IncludeCloudRecording || tariff.Features.IncludeCloudRecording;
        features.LocalRecordingMaxDurationMinutes = GetIntMaxValue(features.LocalRecordingMaxDurationMinutes, tariff.Features.LocalRecordingMaxDurationMinutes);
        // The count is computed first because GetIncludeKiosk and the diarization rule below both
        // read it.
        features.MaxKioskCount = GetMaxKioskCount(tariff, features, subscriptions);
        features.IncludeKiosk = GetIncludeKiosk(tariff, features, subscriptions);
        features.IncludeSip = features.IncludeSip || tariff.Features.IncludeSip;
        // Incoming SIP calls follow the tariff's IncludeSip flag, so a tariff with SIP also turns
        // on incoming calls.
        features.IncludeSipIncomingCalls = features.IncludeSipIncomingCalls || tariff.Features.IncludeSip;
        features.IncludeSimultaneousTranslation = features.IncludeSimultaneousTranslation || tariff.Features.IncludeSimultaneousTranslation;
        features.IncludeCalendar = features.IncludeCalendar || tariff.Features.IncludeCalendar;
        // Null only when both sides are null; otherwise a missing side counts as 0.
        features.MaxAdditionalCalendarServices = GetMaxAdditionalCalendarServices(features, tariff);
        features.IncludeExternalCalendars = features.IncludeExternalCalendars || tariff.Features.IncludeExternalCalendars;
        features.IncludeDetectCustomExternalVcs = features.IncludeDetectCustomExternalVcs || tariff.Features.IncludeDetectCustomExternalVcs;
        features.IncludeTranscribing = features.IncludeTranscribing || tariff.Features.IncludeTranscribing;
        features.IncludeSummarization = features.IncludeSummarization || tariff.Features.IncludeSummarization;
        features.IncludeSummarizationProtocol = features.IncludeSummarizationProtocol || tariff.Features.IncludeSummarizationProtocol;
        // No tariff flag is involved: diarization comes on when transcribing, merged just above,
        // is on and at least one kiosk is allowed. For example, transcribing with a kiosk count of
        // 2 turns it on.
        features.IncludeDiarization = features.IncludeDiarization || (features is {IncludeTranscribing : true, MaxKioskCount : > 0});
        features.IncludeApplications = features.IncludeApplications || tariff.Features.IncludeApplications;
        features.IncludeChat = features.IncludeChat || tariff.Features.IncludeChat;
        features.IncludeChatToMessengerIntegration = features.IncludeChatToMessengerIntegration || tariff.Features.IncludeChatToMessengerIntegration;
        features.IncludeDomainReport = features.IncludeDomainReport || tariff.Features.IncludeDomainReport;
        features.IncludeChangeDomainName = features.IncludeChangeDomainName || tariff.Features.IncludeChangeDomainName;
        features.IncludePersonalCustomVirtualBackgrounds = features.IncludePersonalCustomVirtualBackgrounds || tariff.Features.IncludePersonalCustomVirtualBackgrounds;
        features.IncludeTimer = features.IncludeTimer || tariff.Features.IncludeTimer;
        features.IncludeNeuralNetworkVirtualBackgrounds = features.IncludeNeuralNetworkVirtualBackgrounds || tariff.Features.IncludeNeuralNetworkVirtualBackgrounds;
        features.IncludeBeautification = features.IncludeBeautification || tariff.Features.IncludeBeautification;
        features.IncludeUserAttributesMasking = features.IncludeUserAttributesMasking || tariff.Features.IncludeUserAttributesMasking;
        // Deepfake detection is driven by subscription resource counts, not by tariff features.
        var deepfakeDetectionsCount = subscriptions.GetResourceCount(r => r.DeepFakeDetectionsCount);
        features.IncludeDeepfakeDetections = features.IncludeDeepfakeDetections || deepfakeDetectionsCount > 0;
        // A positive count raises the limit, treating a null current limit as 0, so null and 5
        // give 5. A zero count leaves the current limit as it was, null included.
        features.MaxDeepfakeDetectionsCount = deepfakeDetectionsCount > 0 ? Math.Max(deepfakeDetectionsCount, features.MaxDeepfakeDetectionsCount ?? 0) : features.MaxDeepfakeDetectionsCount;
        // These three flags come from subscription modificators and the batch, not from tariff
        // features.
        features.IncludeClientTelemetry = features.IncludeClientTelemetry || subscriptions.HasModificator(m => m.IncludeClientsTelemetry);
        features.IncludeDlp = features.IncludeDlp || subscriptions.HasModificator(m => m.IncludeDlp);
        features.IncludeMessenger = features.IncludeMessenger || subscriptions.IncludeMessenger();
        features.IncludeUsersGroups = features.IncludeUsersGroups || tariff.Features.IncludeUsersGroups;
        features.IncludeExternalUploads = features.IncludeExternalUploads || tariff.Features.IncludeExternalUploads;
        // An unlimited-whiteboards modificator or a trial tariff makes the licence count
        // unlimited, replacing any manual number.
        if (subscriptions.HasModificator(x => x.UnlimitedWhiteboards) || TariffName.IsTrial(tariff.NamedId))
            features.LicenseCount = NumberLimit.Unlimited;
        else
        {
            // Otherwise a positive licence resource count raises the count through
            // NumberLimitExtensions.Max. A zero count keeps the current value, whether manual or
            // default.
            var whiteboardLicenseCount = subscriptions.GetResourceCount(r => r.WhiteboardLicenseCount);
            if (whiteboardLicenseCount > 0)
                features.LicenseCount = NumberLimitExtensions.Max(features.LicenseCount, NumberLimit.FromNumber(whiteboardLicenseCount));
        }
        features.IncludeFederations = features.IncludeFederations || tariff.Features.IncludeFederations;
        features.IncludeFederationsCreate = features.IncludeFederationsCreate || tariff.Features.IncludeFederationsCreate;
        features.IncludePresentations = features.IncludePresentations || tariff.Features.IncludePresentations;
        // Stays null when either the manual storage size or the tariff's is null.
        features.PresentationsStorageSizeMb = GetIntMaxValue(tariff.Features.PresentationsStorageSizeMb, features.PresentationsStorageSizeMb);
        features.IncludeWebhooks = features.IncludeWebhooks || tariff.Features.IncludeWebhooks;
        // Both sides are plain ints, so there is no null handling here.
        features.MaxWebhooksCount = Math.Max(features.MaxWebhooksCount, tariff.Features.MaxWebhooksCount);
    }

    /// <summary>
    /// Merges one stream tariff and the subscription batch into the accumulator. No value is
    /// replaced outright: flags are ORed, and counts take the largest of the current value, the
    /// tariff and the subscription parameters, with nulls treated as 0.
    /// </summary>
    private static void FillFeaturesFromStreamTariff(CombinedTariffFeatures features, Tariff tariff, BillingSubscriptionsBatch subscriptions)
    {
        features.IncludeDomainReport = features.IncludeDomainReport || tariff.Features.IncludeDomainReport;
        features.IncludeChangeDomainName = features.IncludeChangeDomainName || tariff.Features.IncludeChangeDomainName;

        // The top-level event-type flags accept either the webinar part or the broadcast part of
        // the tariff.
        features.EnabledWebinars = features.EnabledWebinars || tariff.Features.WebinarFeatureEnabledWebinars || tariff.Features.BroadcastFeatureEnabledWebinars;
        features.EnabledBroadcasts = features.EnabledBroadcasts || tariff.Features.WebinarFeatureEnabledBroadcasts || tariff.Features.BroadcastFeatureEnabledBroadcasts;
        features.EnabledRtmpBroadcasts = features.EnabledRtmpBroadcasts || tariff.Features.WebinarFeatureEnabledRtmpBroadcasts || tariff.Features.BroadcastFeatureEnabledRtmpBroadcasts;

        // The batch computes webinar and broadcast include flags and counts from the tariff's
        // old-stream flag and its two include flags. These feed the webinar and broadcast merges
        // below.
        var streamParams = subscriptions.GetStreamParams(tariff.Features.IsOldStreamFeature(), tariff.Features.IncludeWebinar, tariff.Features.IncludeBroadcast);
        features.IncludeWebinar = features.IncludeWebinar || streamParams.IncludeWebinar;
        // For example, current 0, tariff 5 and subscription parameters 10 give 10.
        features.WebinarMaxStreamsCount = GetStreamMaxValue(features.WebinarMaxStreamsCount, tariff.Features.WebinarMaxStreamsCount, streamParams.WebinarMaxStreamsCount);
        features.WebinarMaxSpeakersCount = GetStreamMaxValue(features.WebinarMaxSpeakersCount, tariff.Features.WebinarMaxSpeakersCount, streamParams.WebinarMaxSpeakersCount);
        features.WebinarMaxViewersPerStream = GetStreamMaxValue(features.WebinarMaxViewersPerStream, tariff.Features.WebinarMaxViewersPerStream, streamParams.WebinarMaxViewersCount);
        features.WebinarEnabledApi = features.WebinarEnabledApi || tariff.Features.WebinarEnabledApi;
        features.WebinarEnabledLandings = features.WebinarEnabledLandings || tariff.Features.WebinarEnabledLandings;
        features.WebinarEnabledColdEmails = features.WebinarEnabledColdEmails || tariff.Features.WebinarEnabledColdEmails;
        // The cold-email limit is the largest of the current value, the tariff's limit and the
        // webinar emails resource count across the batch.
        features.WebinarMaxColdEmailsPerTariff = GetStreamMaxValue(features.WebinarMaxColdEmailsPerTariff, tariff.Features.WebinarMaxColdEmailsPerTariff, subscriptions.GetResourceCount(r => r.WebinarEmailsCount));
        // The additional email allowance comes only from the batch, not from the tariff.
        features.WebinarAdditionalColdEmailsPerTariff = Math.Max(features.WebinarAdditionalColdEmailsPerTariff, subscriptions.GetWebinarAdditionalEmailsCount());
        features.WebinarEnabledPostMailing = features.WebinarEnabledPostMailing || tariff.Features.WebinarEnabledPostMailing;
        features.WebinarFeatureEnabledWebinars = features.WebinarFeatureEnabledWebinars || tariff.Features.WebinarFeatureEnabledWebinars;
        features.WebinarFeatureEnabledBroadcasts = features.WebinarFeatureEnabledBroadcasts || tariff.Features.WebinarFeatureEnabledBroadcasts;
        features.WebinarFeatureEnabledRtmpBroadcasts = features.WebinarFeatureEnabledRtmpBroadcasts || tariff.Features.WebinarFeatureEnabledRtmpBroadcasts;
        features.WebinarIncludePresentations = features.WebinarIncludePresentations || tariff.Features.WebinarIncludePresentations;
        // Stays null if the value copied from the domain's webinar presentations was null.
        features.WebinarPresentationsStorageSizeMb = GetIntMaxValue(tariff.Features.WebinarPresentationsStorageSizeMb, features.WebinarPresentationsStorageSizeMb);

        // The broadcast block mirrors the webinar block line for line, using the broadcast
        // counterparts.
        features.IncludeBroadcast = features.IncludeBroadcast || streamParams.IncludeBroadcast;
        features.BroadcastMaxStreamsCount = GetStreamMaxValue(features.BroadcastMaxStreamsCount, tariff.Features.BroadcastMaxStreamsCount, streamParams.BroadcastMaxStreamsCount);
        features.BroadcastMaxSpeakersCount = GetStreamMaxValue(features.BroadcastMaxSpeakersCount, tariff.Features.BroadcastMaxSpeakersCount, streamParams.BroadcastMaxSpeakersCount);
        features.BroadcastMaxViewersPerStream = GetStreamMaxValue(features.BroadcastMaxViewersPerStream, tariff.Features.BroadcastMaxViewersPerStream, streamParams.BroadcastMaxViewersCount);
        features.BroadcastEnabledApi = features.BroadcastEnabledApi || tariff.Features.BroadcastEnabledApi;
        features.BroadcastEnabledLandings = features.BroadcastEnabledLandings || tariff.Features.BroadcastEnabledLandings;
        features.BroadcastEnabledColdEmails = features.BroadcastEnabledColdEmails || tariff.Features.BroadcastEnabledColdEmails;
        // Same as the webinar limit, using the broadcast emails resource count.
        features.BroadcastMaxColdEmailsPerTariff = GetStreamMaxValue(features.BroadcastMaxColdEmailsPerTariff, tariff.Features.BroadcastMaxColdEmailsPerTariff, subscriptions.GetResourceCount(r => r.BroadcastEmailsCount));
        features.BroadcastAdditionalColdEmailsPerTariff = Math.Max(features.BroadcastAdditionalColdEmailsPerTariff, subscriptions.GetBroadcastAdditionalEmailsCount());
        features.BroadcastEnabledPostMailing = features.BroadcastEnabledPostMailing || tariff.Features.BroadcastEnabledPostMailing;
        features.BroadcastFeatureEnabledWebinars = features.BroadcastFeatureEnabledWebinars || tariff.Features.BroadcastFeatureEnabledWebinars;
        features.BroadcastFeatureEnabledBroadcasts = features.BroadcastFeatureEnabledBroadcasts || tariff.Features.BroadcastFeatureEnabledBroadcasts;
        features.BroadcastFeatureEnabledRtmpBroadcasts = features.BroadcastFeatureEnabledRtmpBroadcasts || tariff.Features.BroadcastFeatureEnabledRtmpBroadcasts;
        features.BroadcastIncludePresentations = features.BroadcastIncludePresentations || tariff.Features.BroadcastIncludePresentations;
        features.BroadcastPresentationsStorageSizeMb = GetIntMaxValue(tariff.Features.BroadcastPresentationsStorageSizeMb, features.BroadcastPresentationsStorageSizeMb);
    }

    /// <summary>
    /// Copies only the domain-report and change-name flags. A missing section counts as false.
    /// </summary>
    private static void FillCommonFeaturesFromDomain(CombinedTariffFeatures features, UserDomain domain)
    {
        features.IncludeDomainReport = domain.Features.DomainReport?.Available ?? false;
        features.IncludeChangeDomainName = domain.Features.ChangeDomainName?.Available ?? false;
    }

    /// <summary>
    /// Copies the domain's manual VCS-side settings into the accumulator as the baseline for the
    /// tariff merges. Missing optional sections give false, 0 or null. A missing Conferencing or
    /// Recording section leaves its nullable limits null, and GetIntMaxValue then keeps them null.
    /// Calendars, Whiteboard, Federations, Presentations, Webhooks, Messenger, Transcribing, Chat,
    /// Timer, DeepFakeDetector, ExternalUploadFiles, ClientsTelemetry, Dlp, UsersGroups and
    /// AnonymousAccessExpiresNotification are dereferenced directly and must be present.
    /// </summary>
    private static void FillVcsFeaturesFromDomain(CombinedTariffFeatures features, UserDomain domain)
    {
        features.IncludeConferencing = domain.Features.Conferencing?.Available ?? false;
        // Null when Conferencing is missing, and that null then survives the tariff merge.
        features.MaxConferenceUsersCount = domain.Features.Conferencing?.MaxConferenceUsersCount;
        features.MaxConferencesCount = domain.Features.Conferencing?.MaxConferencesCount;
        features.MaxAllConferencesUsersCount = domain.Features.Conferencing?.MaxAllConferencesUsersCount;
        features.IncludeCalls = domain.Features.Conferencing?.EnableCalls ?? false;
        features.IncludeDomainBranding = domain.Features.Conferencing?.EnableDomainBranding ?? false;
        features.IncludeMultiScreenSharing = domain.Features.Conferencing?.EnableMultiScreenSharing ?? false;
        features.IncludeSessionHalls = domain.Features.Conferencing?.EnableSessionHalls ?? false;
        features.IncludeAnonymousDisabling = domain.Features.Conferencing?.EnableAnonymousDisabling ?? false;
        features.IncludePolls = domain.Features.Conferencing?.EnablePolls ?? false;
        features.IncludeExternalStreaming = domain.Features.Conferencing?.ExternalStreaming?.Available ?? false;
        features.Include4KConferencing = domain.Features.Conferencing?.Enable4K ?? false;
        features.Include4KScreenSharing = domain.Features.Conferencing?.Enable4KScreenSharing ?? false;
        features.IncludeRemoteControl = domain.Features.Conferencing?.EnableRemoteControl ?? false;
        features.IncludeRecording = domain.Features.Recording?.Available ?? false;
        features.MaxRecordingThreadCount = domain.Features.Recording?.MaxThreadCount;
        features.MaxRecordingsSize = domain.Features.Recording?.MaxRecordingsSize;
        features.MaxRecordingDurationMinutes = domain.Features.Recording?.MaxDurationMinutes ?? 0;
        features.IncludeAutoMeetingRecording = domain.Features.Recording?.EnableAutoMeetingRecording ?? false;
        features.IncludeCloudRecording = domain.Features.Recording?.EnableCloudRecording ?? false;
        features.LocalRecordingMaxDurationMinutes = domain.Features.Recording?.LocalRecordingMaxDurationMinutes ?? 0;
        features.IncludeKiosk = domain.Features.Kiosk?.Available ?? false;
        // Becomes the floor for GetMaxKioskCount. It is 0 when the Kiosk section is missing.
        features.MaxKioskCount = domain.Features.Kiosk?.MaxKioskCount ?? 0;
        features.IncludeSip = domain.Features.Sip?.Available ?? false;
        features.IncludeSipIncomingCalls = domain.Features.Sip?.EnableIncomingCalls ?? false;
        features.IncludeSimultaneousTranslation = domain.Features.SimultaneousTranslation?.Available ?? false;
        features.IncludeCalendar = domain.Features.Calendars.Available;
        features.MaxAdditionalCalendarServices = domain.Features.Calendars.MaxAdditionalCalendarServices;
        features.IncludeExternalCalendars = domain.Features.Calendars.EnableExternalCalendars;
        features.IncludeDetectCustomExternalVcs = domain.Features.Calendars.DetectCustomExternalVcs;
        // No tariff merge touches this value, so it passes straight through to the write-back.
        features.MaxCustomExternalVcsCount = domain.Features.Calendars.MaxCustomExternalVcsCount;
        features.LicenseCount = domain.Features.Whiteboard.LicenseCount;
        features.IncludeFederations = domain.Features.Federations.Available;
        // Only the Full access level counts as create permission. On write-back, any other level
        // becomes AcceptOnly unless a tariff grants creation.
        features.IncludeFederationsCreate = domain.Features.Federations.AccessLevel == FederationsAccessLevel.Full;
        features.IncludePresentations = domain.Features.Presentations.Available;
        // The storage size counts only while presentations are active; an inactive section gives
        // 0.
        features.PresentationsStorageSizeMb = domain.Features.Presentations.IsActive ? domain.Features.Presentations.StorageSizeMb : 0;
        features.IncludeWebhooks = domain.Features.Webhooks.Available;
        features.MaxWebhooksCount = domain.Features.Webhooks.WebhooksCount;
        features.IncludeMessenger = domain.Features.Messenger.Available;
        // Guest access and its licence count are never merged from tariffs; they pass through
        // unchanged to the write-back.
        features.MessengerGuestAccess = domain.Features.Messenger.GuestAccess;
        features.MessengerGuestAccessLicenseCount = domain.Features.Messenger.GuestAccessLicenseCount;
        features.IncludeTranscribing = domain.Features.Transcribing.Available;
        // Transcribing is dereferenced directly on the line above, so the null-conditional here
        // only guards its sub-sections.
        features.IncludeSummarization = domain.Features.Transcribing?.Summarization?.Available ?? false;
        features.IncludeSummarizationProtocol = domain.Features.Transcribing?.Protocol?.Available ?? false;
        features.IncludeDiarization = domain.Features.Transcribing?.Diarization?.Available ?? false;
        features.IncludeApplications = domain.Features.Applications?.Available ?? false;
        features.IncludeChat = domain.Features.Chat.Available;
        features.IncludeChatToMessengerIntegration = domain.Features.Chat.MessengerIntegrationSettings.Available;
        features.IncludeDomainReport = domain.Features.DomainReport?.Available ?? false;
        features.IncludeChangeDomainName = domain.Features.ChangeDomainName?.Available ?? false;
        features.IncludePersonalCustomVirtualBackgrounds = domain.Features.PersonalCustomVirtualBackgrounds?.Available ?? false;
        features.IncludeTimer = domain.Features.Timer.Available;
        features.IncludeNeuralNetworkVirtualBackgrounds = domain.Features.NeuralNetworkVirtualBackgrounds?.Available ?? false;
        features.IncludeDeepfakeDetections = domain.Features.DeepFakeDetector.Available;
        features.MaxDeepfakeDetectionsCount = domain.Features.DeepFakeDetector.MaxDetectionsCount;
        features.IncludeExternalUploads = domain.Features.ExternalUploadFiles.Available;
        features.IncludeBeautification = domain.Features.Beautification?.Available ?? false;
        features.IncludeClientTelemetry = domain.Features.ClientsTelemetry.Available;
        // Masking counts only when the UserAttributes section exists, is active and has masking
        // enabled.
        features.IncludeUserAttributesMasking = domain.Features.UserAttributes is {IsActive : true, MaskingEnabled : true};
        features.IncludeDlp = domain.Features.Dlp.Available;
        features.IncludeUsersGroups = domain.Features.UsersGroups.Available;
        // No tariff merge touches this flag, so the manual value passes straight through to the
        // write-back.
        features.IncludeAnonymousAccessExpiresNotification = domain.Features.AnonymousAccessExpiresNotification.Available;
    }

    /// <summary>
    /// Called only after one of the three stream window checks has passed, which guarantees Stream
    /// is non-null. Copies the flat stream fields unconditionally, then the webinar and broadcast
    /// parts, each only while that part is still available.
    /// </summary>
    private static void FillStreamFeaturesFromDomain(CombinedTariffFeatures features, UserDomain domain)
    {
        features.IncludeStreams = domain.Features.Stream.Available;
        features.MaxStreamsCount = domain.Features.Stream.MaxStreamsCount;
        features.MaxViewersPerStream = domain.Features.Stream.MaxViewersPerStream;
        features.StreamEnabledColdEmails = domain.Features.Stream.EnabledColdEmails;
        features.StreamColdEmailsClientData = domain.Features.Stream.ColdEmailsClientData;
        features.MaxColdEmailsPerTariff = domain.Features.Stream.MaxColdEmailsPerTariff;
        features.AdditionalColdEmailsPerTariff = domain.Features.Stream.AdditionalColdEmailsPerTariff;
        features.StartTariffDate = domain.Features.Stream.StartTariffDate;
        features.EndTariffDate = domain.Features.Stream.EndTariffDate;
        features.StreamEnabledApi = domain.Features.Stream.EnabledStreamApi;
        features.EnabledLandings = domain.Features.Stream.EnabledLandings;
        features.EnabledPostMailing = domain.Features.Stream.EnabledPostMailing;
        features.EnabledBroadcasts = domain.Features.Stream.EnabledBroadcasts;
        features.EnabledRtmpBroadcasts = domain.Features.Stream.EnabledRtmpBroadcasts;
        features.EnabledWebinars = domain.Features.Stream.EnabledWebinars;

        // Compares UTC dates only: a webinar whose end date is today still counts even after its
        // end time has passed. Unlike WebinarHasManualFeatures, this test checks neither Enabled
        // nor the start date. A null Webinar yields false.
        var includeWebinar = (domain.Features.Stream.Webinar?.Available ?? false) && domain.Features.Stream.Webinar?.EndTariffDate.Date >= DateTime.UtcNow.Date;
        features.IncludeWebinar = includeWebinar;
        // When the webinar is not included, its sub-settings keep the accumulator defaults of
        // false and 0, so only stream tariffs can supply them.
        if (includeWebinar)
        {
            features.WebinarMaxStreamsCount = domain.Features.Stream.Webinar?.MaxStreamsCount ?? 0;
            features.WebinarMaxSpeakersCount = domain.Features.Stream.Webinar?.MaxSpeakersCount ?? 0;
            features.WebinarMaxViewersPerStream = domain.Features.Stream.Webinar?.MaxViewersPerStream ?? 0;
            features.WebinarEnabledApi = domain.Features.Stream.Webinar?.EnabledApi ?? false;
            features.WebinarEnabledLandings = domain.Features.Stream.Webinar?.EnabledLandings ?? false;
            features.WebinarEnabledColdEmails = domain.Features.Stream.Webinar?.EnabledColdEmails ?? false;
            features.WebinarMaxColdEmailsPerTariff = domain.Features.Stream.Webinar?.MaxColdEmailsPerTariff ?? 0;
            features.WebinarAdditionalColdEmailsPerTariff = domain.Features.Stream.Webinar?.AdditionalColdEmailsPerTariff ?? 0;
            features.WebinarEnabledPostMailing = domain.Features.Stream.Webinar?.EnabledPostMailing ?? false;
            features.WebinarFeatureEnabledWebinars = domain.Features.Stream.Webinar?.EventType.EnabledWebinars ?? false;
            features.WebinarFeatureEnabledBroadcasts = domain.Features.Stream.Webinar?.EventType.EnabledBroadcasts ?? false;
            features.WebinarFeatureEnabledRtmpBroadcasts = domain.Features.Stream.Webinar?.EventType.EnabledRtmpBroadcasts ?? false;
            features.WebinarIncludePresentations = domain.Features.Stream.Webinar?.Presentations.IsActive ?? false;
            // May be null, which the later GetIntMaxValue merge with a stream tariff then keeps.
            features.WebinarPresentationsStorageSizeMb = domain.Features.Stream.Webinar?.Presentations.StorageSizeMb;
        }

        // The broadcast part follows the same rules as the webinar part above.
        var includeBroadcast = (domain.Features.Stream.Broadcast?.Available ?? false) && domain.Features.Stream.Broadcast?.EndTariffDate.Date >= DateTime.UtcNow.Date;
        features.IncludeBroadcast = includeBroadcast;
        if (includeBroadcast)
        {
            features.BroadcastMaxStreamsCount = domain.Features.Stream.Broadcast?.MaxStreamsCount ?? 0;
            features.BroadcastMaxSpeakersCount = domain.Features.Stream.Broadcast?.MaxSpeakersCount ?? 0;
            features.BroadcastMaxViewersPerStream = domain.Features.Stream.Broadcast?.MaxViewersPerStream ?? 0;
            features.BroadcastEnabledApi = domain.Features.Stream.Broadcast?.EnabledApi ?? false;
            features.BroadcastEnabledLandings = domain.Features.Stream.Broadcast?.EnabledLandings ?? false;
            features.BroadcastEnabledColdEmails = domain.Features.Stream.Broadcast?.EnabledColdEmails ?? false;
            features.BroadcastMaxColdEmailsPerTariff = domain.Features.Stream.Broadcast?.MaxColdEmailsPerTariff ?? 0;
            features.BroadcastAdditionalColdEmailsPerTariff = domain.Features.Stream.Broadcast?.AdditionalColdEmailsPerTariff ?? 0;
            features.BroadcastEnabledPostMailing = domain.Features.Stream.Broadcast?.EnabledPostMailing ?? false;
            features.BroadcastFeatureEnabledWebinars = domain.Features.Stream.Broadcast?.EventType.EnabledWebinars ?? false;
            features.BroadcastFeatureEnabledBroadcasts = domain.Features.Stream.Broadcast?.EventType.EnabledBroadcasts ?? false;
            features.BroadcastFeatureEnabledRtmpBroadcasts = domain.Features.Stream.Broadcast?.EventType.EnabledRtmpBroadcasts ?? false;
            features.BroadcastIncludePresentations = domain.Features.Stream.Broadcast?.Presentations.IsActive ?? false;
            features.BroadcastPresentationsStorageSizeMb = domain.Features.Stream.Broadcast?.Presentations.StorageSizeMb;
        }
    }

    /// <summary>
    /// Unlike GetIntMaxValue, a null here is lost once either side has a value: null and 3 give 3.
    /// Only two nulls give null.
    /// </summary>
    private static int? GetMaxAdditionalCalendarServices(CombinedTariffFeatures features, Tariff tariff)
    {
        if (features.MaxAdditionalCalendarServices == null && tariff.Features.MaxAdditionalCalendarServices == null)
            return null;
        return Math.Max(features.MaxAdditionalCalendarServices ?? 0, tariff.Features.MaxAdditionalCalendarServices ?? 0);
    }

    /// <summary>
    /// A "free" tariff keeps the current size, since max(current, 0) equals current for any
    /// non-negative value; a null stays null. A "prof" tariff grants 10 per room. Any other tariff
    /// returns null, discarding the manual value.
    /// </summary>
    private static int? GetMaxRecordingsSize(Tariff tariff, CombinedTariffFeatures features, BillingSubscriptionsBatch subscriptions)
    {
        if (tariff.HasNamedId("free"))
            return GetIntMaxValue(features.MaxRecordingsSize, 0);
        if (tariff.HasNamedId("prof"))
            return GetIntMaxValue(features.MaxRecordingsSize, 10 * subscriptions.GetResourceCount(r => r.RoomsCount));
        return null;
    }

    /// <summary>
    /// Recording is off only for a "prof" tariff with no rooms. "free" and every other tariff turn
    /// it on.
    /// </summary>
    private static bool GetIncludeRecording(Tariff tariff, BillingSubscriptionsBatch subscriptions)
    {
        if (tariff.HasNamedId("free"))
            return true;
        if (tariff.HasNamedId("prof"))
            return subscriptions.GetResourceCount(r => r.RoomsCount) > 0;
        return true;
    }

    /// <summary>
    /// Only a "corporate" tariff produces a number: the larger of the current value (null as 0) and
    /// the users resource count. "free" and every other tariff return null, replacing any manual
    /// value.
    /// </summary>
    private static int? GetMaxAllConferencesUsersCount(Tariff tariff, CombinedTariffFeatures features, BillingSubscriptionsBatch subscriptions)
    {
        if (tariff.HasNamedId("free"))
            return null;
        if (tariff.HasNamedId("corporate"))
            return GetIntMaxValue(features.MaxAllConferencesUsersCount ?? 0, subscriptions.GetResourceCount(r => r.UsersCount));
        return null;
    }

    /// <summary>
    /// "free" and trial tariffs merge the manual value with the tariff's own limit. Other
    /// non-corporate tariffs use the rooms resource count, so a current value of 2 with 5 rooms
    /// gives 5. Corporate returns null.
    /// </summary>
    private static int? GetMaxConferencesCount(Tariff tariff, CombinedTariffFeatures features, BillingSubscriptionsBatch subscriptions)
    {
        if (tariff.HasNamedId("free") || TariffName.IsTrial(tariff.NamedId))
            return GetIntMaxValue(features.MaxConferencesCount, tariff.Features.MaxConferencesCount);
        if (!tariff.HasNamedId("corporate"))
            return GetIntMaxValue(features.MaxConferencesCount ?? 0, subscriptions.GetResourceCount(r => r.RoomsCount));
        return null;
    }

    /// <summary>
    /// For non-corporate tariffs, the thread count follows the conference count. For corporate, it
    /// allows one thread per 10 all-conference users, using integer division, so 259 users give 25.
    /// A null on either side gives null.
    /// </summary>
    private static int? GetMaxRecordingThreadCount(Tariff tariff, CombinedTariffFeatures features)
    {
        if (!tariff.HasNamedId("corporate"))
            return GetIntMaxValue(features.MaxRecordingThreadCount, features.MaxConferencesCount);
        return GetIntMaxValue(features.MaxRecordingThreadCount, features.MaxAllConferencesUsersCount / 10);
    }

    /// <summary>
    /// Writes the merged values back into the domain's feature sections. Sections reached through
    /// null-conditionals are skipped when missing, and their computed values are dropped.
    /// Conferencing and Stream are written only when present. ExternalStreaming, the webinar and
    /// broadcast parts, and the transcribing sub-settings are created when missing. The other
    /// sections are dereferenced directly and must exist.
    /// </summary>
    private static void ApplyTariffFeatures(CombinedTariffFeatures features, DomainFeatures domainFeatures)
    {
        if (domainFeatures.Conferencing != null)
        {
            domainFeatures.Conferencing.SetAvailable(features.IncludeConferencing);
            domainFeatures.Conferencing.MaxConferenceUsersCount = features.MaxConferenceUsersCount;
            domainFeatures.Conferencing.MaxConferencesCount = features.MaxConferencesCount;
            domainFeatures.Conferencing.MaxAllConferencesUsersCount = features.MaxAllConferencesUsersCount;
            domainFeatures.Conferencing.EnableCalls = features.IncludeCalls;
            domainFeatures.Conferencing.EnableDomainBranding = features.IncludeDomainBranding;
            domainFeatures.Conferencing.EnableMultiScreenSharing = features.IncludeMultiScreenSharing;
            domainFeatures.Conferencing.EnableSessionHalls = features.IncludeSessionHalls;
            domainFeatures.Conferencing.EnableAnonymousDisabling = features.IncludeAnonymousDisabling;
            domainFeatures.Conferencing.EnablePolls = features.IncludePolls;
            // Created when missing so its availability can always be set.
            domainFeatures.Conferencing.ExternalStreaming ??= new();
            domainFeatures.Conferencing.ExternalStreaming.SetAvailable(features.IncludeExternalStreaming);
            domainFeatures.Conferencing.Enable4K = features.Include4KConferencing;
            domainFeatures.Conferencing.Enable4KScreenSharing = features.Include4KScreenSharing;
            domainFeatures.Conferencing.EnableRemoteControl = features.IncludeRemoteControl;
        }

        domainFeatures.Recording?.SetAvailable(features.IncludeRecording);
        domainFeatures.Recording?.SetMaxThreadCount(features.MaxRecordingThreadCount);
        domainFeatures.Recording?.SetMaxRecordingsSize(features.MaxRecordingsSize);
        domainFeatures.Recording?.SetMaxDurationMinutes(features.MaxRecordingDurationMinutes);
        domainFeatures.Recording?.SetEnableAutoMeetingRecording(features.IncludeAutoMeetingRecording);
        domainFeatures.Recording?.SetEnableCloudRecording(features.IncludeCloudRecording);
        domainFeatures.Recording?.SetLocalRecordingMaxDurationMinutes(features.LocalRecordingMaxDurationMinutes);

        domainFeatures.Kiosk?.SetAvailable(features.IncludeKiosk);
        domainFeatures.Kiosk?.SetMaxKioskCount(features.MaxKioskCount);
        domainFeatures.Sip?.SetAvailable(features.IncludeSip);
        domainFeatures.Sip?.SetEnableIncomingCalls(features.IncludeSipIncomingCalls);
        // дублируем из Sip
        domainFeatures.CorpTelephony?.SetAvailable(features.IncludeSip);
        domainFeatures.SimultaneousTranslation?.SetAvailable(features.IncludeSimultaneousTranslation);
        // Replaced outright with the merged limit, including Unlimited for trials and whiteboard
        // modificators.
        domainFeatures.Whiteboard.LicenseCount = features.LicenseCount;
        domainFeatures.Calendars.SetAvailable(features.IncludeCalendar);
        domainFeatures.Calendars.SetMaxAdditionalCalendarServices(features.MaxAdditionalCalendarServices);
        domainFeatures.Calendars.SetEnableExternalCalendars(features.IncludeExternalCalendars);
        domainFeatures.Calendars.DetectCustomExternalVcs = features.IncludeDetectCustomExternalVcs;
        domainFeatures.Calendars.MaxCustomExternalVcsCount = features.MaxCustomExternalVcsCount;
        domainFeatures.Federations.SetAvailable(features.IncludeFederations);
        // Maps the merged flag back to exactly one of two levels, so any other stored level is
        // replaced here.
        domainFeatures.Federations.AccessLevel = features.IncludeFederationsCreate ? FederationsAccessLevel.Full : FederationsAccessLevel.AcceptOnly;
        domainFeatures.Presentations.SetAvailable(features.IncludePresentations);
        domainFeatures.Presentations.StorageSizeMb = features.PresentationsStorageSizeMb;

        // Without external calendars, integration settings of any other type are replaced by fresh
        // Talk calendar settings. Existing Talk settings are kept as they are.
        if (!features.IncludeExternalCalendars && domainFeatures.Calendars.IntegrationSettings is not TalkCalendarIntegrationSettings)
            domainFeatures.Calendars.SetIntegrationSettings(TalkCalendarIntegrationSettings.Create());

        if (domainFeatures.Stream != null)
        {
            // Writes back the flat stream fields from the manual copy. When no stream section
            // passed its window check, these are the accumulator defaults, so Stream is set
            // unavailable unless the block below turns it on.
            domainFeatures.Stream.SetAvailable(features.IncludeStreams);
            domainFeatures.Stream.MaxStreamsCount = features.MaxStreamsCount;
            domainFeatures.Stream.MaxViewersPerStream = features.MaxViewersPerStream;
            domainFeatures.Stream.ColdEmailsClientData = features.StreamColdEmailsClientData;
            domainFeatures.Stream.EnabledColdEmails = features.StreamEnabledColdEmails;
            domainFeatures.Stream.MaxColdEmailsPerTariff = features.MaxColdEmailsPerTariff;
            domainFeatures.Stream.AdditionalColdEmailsPerTariff = features.AdditionalColdEmailsPerTariff;
            domainFeatures.Stream.StartTariffDate = features.StartTariffDate;
            domainFeatures.Stream.EndTariffDate = features.EndTariffDate;
            domainFeatures.Stream.EnabledStreamApi = features.StreamEnabledApi;
            domainFeatures.Stream.EnabledLandings = features.EnabledLandings;
            domainFeatures.Stream.EnabledPostMailing = features.EnabledPostMailing;
            domainFeatures.Stream.EnabledBroadcasts = features.EnabledBroadcasts;
            domainFeatures.Stream.EnabledRtmpBroadcasts = features.EnabledRtmpBroadcasts;
            domainFeatures.Stream.EnabledWebinars = features.EnabledWebinars;
            // Runs after the flat availability is set, so an included webinar or broadcast
            // overrides it and also turns auto mode on.
            if (features.IncludeWebinar || features.IncludeBroadcast)
            {
                domainFeatures.Stream.SetAvailable(true);
                domainFeatures.Stream.AutoModeEnabled = true;
            }

            // When included, the existing webinar section is reused or created, activated and
            // overwritten with the merged values. EventType is always assigned a new object.
            if (features.IncludeWebinar)
            {
                domainFeatures.Stream.Webinar ??= new();
                domainFeatures.Stream.Webinar.Activate();
                domainFeatures.Stream.Webinar.MaxStreamsCount = features.WebinarMaxStreamsCount;
                domainFeatures.Stream.Webinar.MaxSpeakersCount = features.WebinarMaxSpeakersCount;
                domainFeatures.Stream.Webinar.MaxViewersPerStream = features.WebinarMaxViewersPerStream;
                domainFeatures.Stream.Webinar.EnabledApi = features.WebinarEnabledApi;
                domainFeatures.Stream.Webinar.EnabledLandings = features.WebinarEnabledLandings;
                domainFeatures.Stream.Webinar.EnabledColdEmails = features.WebinarEnabledColdEmails;
                domainFeatures.Stream.Webinar.MaxColdEmailsPerTariff = features.WebinarMaxColdEmailsPerTariff;
                domainFeatures.Stream.Webinar.AdditionalColdEmailsPerTariff = features.WebinarAdditionalColdEmailsPerTariff;
                domainFeatures.Stream.Webinar.EventType = new()
                    {
                        EnabledWebinars = features.WebinarFeatureEnabledWebinars,
                        EnabledBroadcasts = features.WebinarFeatureEnabledBroadcasts,
                        EnabledRtmpBroadcasts = features.WebinarFeatureEnabledRtmpBroadcasts,
                    };
                domainFeatures.Stream.Webinar.EnabledPostMailing = features.WebinarEnabledPostMailing;
                domainFeatures.Stream.Webinar.Presentations.SetAvailable(features.WebinarIncludePresentations);
                domainFeatures.Stream.Webinar.Presentations.StorageSizeMb = features.WebinarPresentationsStorageSizeMb;
            }
            else
            {
                // When not included, the webinar section is replaced by a fresh default instance,
                // dropping whatever settings the domain held.
                domainFeatures.Stream.Webinar = new();
            }

            // The broadcast part follows the same reuse-or-create and reset rules as the webinar
            // part.
            if (features.IncludeBroadcast)
            {
                domainFeatures.Stream.Broadcast ??= new();
                domainFeatures.Stream.Broadcast.Activate();
                domainFeatures.Stream.Broadcast.MaxStreamsCount = features.BroadcastMaxStreamsCount;
                domainFeatures.Stream.Broadcast.MaxSpeakersCount = features.BroadcastMaxSpeakersCount;
                domainFeatures.Stream.Broadcast.MaxViewersPerStream = features.BroadcastMaxViewersPerStream;
                domainFeatures.Stream.Broadcast.EnabledApi = features.BroadcastEnabledApi;
                domainFeatures.Stream.Broadcast.EnabledLandings = features.BroadcastEnabledLandings;
                domainFeatures.Stream.Broadcast.EnabledColdEmails = features.BroadcastEnabledColdEmails;
                domainFeatures.Stream.Broadcast.MaxColdEmailsPerTariff = features.BroadcastMaxColdEmailsPerTariff;
                domainFeatures.Stream.Broadcast.AdditionalColdEmailsPerTariff = features.BroadcastAdditionalColdEmailsPerTariff;
                domainFeatures.Stream.Broadcast.EventType = new()
                    {
                        EnabledWebinars = features.BroadcastFeatureEnabledWebinars,
                        EnabledBroadcasts = features.BroadcastFeatureEnabledBroadcasts,
                        EnabledRtmpBroadcasts = features.BroadcastFeatureEnabledRtmpBroadcasts,
                    };
                domainFeatures.Stream.Broadcast.EnabledPostMailing = features.BroadcastEnabledPostMailing;
                domainFeatures.Stream.Broadcast.Presentations.SetAvailable(features.BroadcastIncludePresentations);
                domainFeatures.Stream.Broadcast.Presentations.StorageSizeMb = features.BroadcastPresentationsStorageSizeMb;
            }
            else
            {
                // Replaced by a fresh default instance, so manual broadcast settings that failed
                // the date test are discarded.
                domainFeatures.Stream.Broadcast = new();
            }
        }

        // User attributes are made available for every domain that reaches this point, before
        // masking is set from the merged flag.
        SetUserAttributesAvailable(domainFeatures);
        domainFeatures.UserAttributes.SetMasking(features.IncludeUserAttributesMasking);
        domainFeatures.Messenger.SetAvailable(features.IncludeMessenger);
        domainFeatures.Messenger.GuestAccess = features.MessengerGuestAccess;
        domainFeatures.Messenger.GuestAccessLicenseCount = features.MessengerGuestAccessLicenseCount;
        // Guest access needs both the messenger and messenger guest access. For example, messenger
        // on with guest access off leaves it unavailable.
        domainFeatures.GuestAccess.SetAvailable(features is {IncludeMessenger : true, MessengerGuestAccess : true});
        domainFeatures.Transcribing.SetAvailable(features.IncludeTranscribing);
        // A missing sub-setting is filled with FeatureSettings.NotAvailable before its
        // availability is set, so the following setter never runs on null.
        domainFeatures.Transcribing.Summarization ??= FeatureSettings.NotAvailable;
        domainFeatures.Transcribing.Summarization.SetAvailable(features.IncludeSummarization);
        domainFeatures.Transcribing.Protocol ??= FeatureSettings.NotAvailable;
        domainFeatures.Transcribing.Protocol.SetAvailable(features.IncludeSummarizationProtocol);
        domainFeatures.Transcribing.Diarization ??= FeatureSettings.NotAvailable;
        domainFeatures.Transcribing.Diarization.SetAvailable(features.IncludeDiarization);
        domainFeatures.Applications?.SetAvailable(features.IncludeApplications);
        domainFeatures.Chat.SetAvailable(features.IncludeChat);
        domainFeatures.Chat.MessengerIntegrationSettings.SetAvailable(features.IncludeChatToMessengerIntegration);
        domainFeatures.DomainReport?.SetAvailable(features.IncludeDomainReport);
        domainFeatures.ChangeDomainName?.SetAvailable(features.IncludeChangeDomainName);
        domainFeatures.PersonalCustomVirtualBackgrounds?.SetAvailable(features.IncludePersonalCustomVirtualBackgrounds);
        domainFeatures.Timer.SetAvailable(features.IncludeTimer);
        domainFeatures.NeuralNetworkVirtualBackgrounds?.SetAvailable(features.IncludeNeuralNetworkVirtualBackgrounds);
        domainFeatures.DeepFakeDetector.SetAvailable(features.IncludeDeepfakeDetections);
        domainFeatures.DeepFakeDetector.MaxDetectionsCount = features.MaxDeepfakeDetectionsCount;
        domainFeatures.ClientsTelemetry.SetAvailable(features.IncludeClientTelemetry);
        domainFeatures.Dlp.SetAvailable(features.IncludeDlp);
        domainFeatures.UsersGroups.SetAvailable(features.IncludeUsersGroups);
        domainFeatures.ExternalUploadFiles.SetAvailable(features.IncludeExternalUploads);
        domainFeatures.AnonymousAccessExpiresNotification.SetAvailable(features.IncludeAnonymousAccessExpiresNotification);
    }

    /// <summary>
    /// Sets availability unconditionally, whatever the tariff says.
    /// </summary>
    public static void SetUserAttributesAvailable(DomainFeatures domainFeatures)
    {
        domainFeatures.UserAttributes.SetAvailable(true);
    }

    /// <summary>
    /// Order matters: the domain's current TariffValidUntil is saved as the demo end before it is
    /// replaced. A null new value leaves TariffValidUntil as it is but still copies it to the demo
    /// field.
    /// </summary>
    private static void ApplyTariffValidUntil(DateTime? tariffValidUntil, UserDomain domain)
    {
        domain.SetDemoTariffValidUntil(domain.TariffValidUntil);
        if (tariffValidUntil.HasValue)
            domain.SetTariffValidUntil(tariffValidUntil.Value);
    }

    /// <summary>
    /// Treats null as absorbing: 5 and 10 give 10, while null and 10 give null. Because of this,
    /// the nullable accumulator limits default to 0.
    /// </summary>
    private static int? GetIntMaxValue(int? value1, int? value2)
    {
        if (value1.HasValue && value2.HasValue)
            return Math.Max(value1.Value, value2.Value);
        return null;
    }

    /// <summary>
    /// Treats null as 0, so no null ever comes out. For example, null, 5 and 3 give 5, and three
    /// nulls give 0.
    /// </summary>
    private static int GetStreamMaxValue(int? value1, int? value2, int? value3)
    {
        return Math.Max(Math.Max(value1 ?? 0, value2 ?? 0), value3 ?? 0);
    }

    /// <summary>
    /// Returns the later of the stored TariffValidUntil and the latest EndDate among active VCS
    /// subscriptions without a parent in the raw cache list. A null on either side is ignored, and
    /// the result is null only when both are null. For example, if every subscription ends before
    /// the stored date, the stored date is kept.
    /// </summary>
    private static DateTime? MakeTariffValidUntil(UserDomain domain)
    {
        // Yields null when SubscriptionsCache is null.
        var maxVcsSubscriptionEndDate = domain.SubscriptionsCache?.Subscriptions
                                             .Where(s => s.ParentId == null && s.State == BillingSubscriptionState.Active && s.BillingProduct == BillingProduct.VCS)
                                             .Max(s => s.EndDate);
        if (!domain.TariffValidUntil.HasValue)
            return maxVcsSubscriptionEndDate;
        if (!maxVcsSubscriptionEndDate.HasValue)
            return domain.TariffValidUntil;
        return domain.TariffValidUntil.Value > maxVcsSubscriptionEndDate.Value ? domain.TariffValidUntil.Value : maxVcsSubscriptionEndDate.Value;
    }

    /// <summary>
    /// A trial with any kiosk limit turns kiosks on. Otherwise a current kiosk flag or a kiosk
    /// modificator keeps them on. Failing both, kiosks depend on a positive kiosk resource count:
    /// with no flag, no modificator and 0 kiosks, the result is false.
    /// </summary>
    private static bool GetIncludeKiosk(Tariff tariff, CombinedTariffFeatures features, BillingSubscriptionsBatch subscriptions)
    {
        // GetMaxKioskCount runs first and gives a trial at least 1, so this branch turns kiosks on
        // for every trial tariff.
        if (TariffName.IsTrial(tariff.NamedId) && features.MaxKioskCount > 0)
            return true;

        var kioskCount = subscriptions.GetResourceCount(r => r.KiosksCount);
        if (!features.IncludeKiosk && !subscriptions.HasModificator(m => m.IncludeKiosk))
            return kioskCount > 0;
        return true;
    }

    /// <summary>
    /// A trial counts as 1 kiosk; other tariffs use the kiosk resource count. The result never
    /// drops below the current value, so a trial with a manual count of 0 gets 1, and one with 3
    /// keeps 3.
    /// </summary>
    private static int GetMaxKioskCount(Tariff tariff, CombinedTariffFeatures features, BillingSubscriptionsBatch subscriptions)
    {
        var kioskCount = TariffName.IsTrial(tariff.NamedId)
                             ? 1
                             : subscriptions.GetResourceCount(r => r.KiosksCount);
        return Math.Max(features.MaxKioskCount, kioskCount);
    }

    /// <summary>
    /// Used by MakeVcsFeatures for the parent and "free" lookups, and by MakeStreamFeatures once
    /// per stream subscription.
    /// </summary>
    private readonly ICachedTariffsService _tariffsService;
    /// <summary>
    /// Called once at the end of EnrichAsync, after the features are written.
    /// </summary>
    private readonly IStreamTariffDatesApplier _streamTariffDatesApplier;

    /// <summary>
    /// Per-call accumulator: each EnrichAsync creates a new one. Plain fields start at false or 0,
    /// and the nullable limits in the Optional region start at 0.
    /// </summary>
    private class CombinedTariffFeatures
    {
        public bool IncludeConferencing {get; set;}
        public bool IncludeCalls {get; set;}
        public bool IncludeDomainBranding {get; set;}
        public bool IncludeMultiScreenSharing {get; set;}
        public bool IncludeSessionHalls {get; set;}
        public bool IncludeAnonymousDisabling {get; set;}
        public bool IncludePolls {get; set;}
        public bool IncludeExternalStreaming {get; set;}
        public bool Include4KConferencing {get; set;}
        public bool Include4KScreenSharing {get; set;}
        public bool IncludeRemoteControl {get; set;}

        public bool IncludeRecording {get; set;}
        public int MaxRecordingDurationMinutes {get; set;}
        public bool IncludeAutoMeetingRecording {get; set;}
        public bool IncludeCloudRecording {get; set;}

        public bool IncludeKiosk {get; set;}
        public int MaxKioskCount {get; set;}

        public bool IncludeSip {get; set;}
        public bool IncludeSipIncomingCalls {get; set;}

        public bool IncludeCalendar {get; set;}
        public int? MaxAdditionalCalendarServices {get; set;}
        public bool IncludeExternalCalendars {get; set;}
        public bool IncludeDetectCustomExternalVcs {get; set;}
        public NumberLimit MaxCustomExternalVcsCount {get; set;}

        public bool IncludeSimultaneousTranslation {get; set;}
        public NumberLimit LicenseCount {get; set;}

        public bool IncludeFederations {get; set;}
        public bool IncludeFederationsCreate {get; set;}
        public bool IncludePresentations {get; set;}
        public bool IncludeWebhooks {get; set;}
        public int MaxWebhooksCount {get; set;}

        public bool IncludeTranscribing {get; set;}
        public bool IncludeSummarization {get; set;}
        public bool IncludeSummarizationProtocol {get; set;}
        public bool IncludeDiarization {get; set;}
        public bool IncludeApplications {get; set;}
        public bool IncludeChat {get; set;}
        public bool IncludeChatToMessengerIntegration {get; set;}
        public bool IncludeDomainReport {get; set;}
        public bool IncludeChangeDomainName {get; set;}
        public bool IncludePersonalCustomVirtualBackgrounds {get; set;}

        public bool IncludeMessenger {get; set;}
        public bool MessengerGuestAccess {get; set;}
        public NumberLimit MessengerGuestAccessLicenseCount {get; set;}

        public bool IncludeTimer {get; set;}
        public bool IncludeNeuralNetworkVirtualBackgrounds {get; set;}
        public bool IncludeBeautification {get; set;}
        public bool IncludeDeepfakeDetections {get; set;}
        public int? MaxDeepfakeDetectionsCount {get; set;}
        public bool IncludeExternalUploads {get; set;}
        public bool IncludeClientTelemetry {get; set;}

        public bool IncludeUserAttributesMasking {get; set;}

        public bool IncludeDlp {get; set;}
        public bool IncludeUsersGroups {get; set;}

        /// <summary>
        /// These flat stream fields are set from the domain only by FillStreamFeaturesFromDomain.
        /// Of them, only EnabledWebinars, EnabledBroadcasts and EnabledRtmpBroadcasts are also ORed
        /// from stream tariffs.
        /// </summary>
        [Obsolete] public bool IncludeStreams {get; set;}
        [Obsolete] public int MaxStreamsCount {get; set;}
        [Obsolete] public int MaxViewersPerStream {get; set;}
        [Obsolete] public ColdEmailsClientData StreamColdEmailsClientData {get; set;}
        [Obsolete] public bool StreamEnabledColdEmails {get; set;}
        [Obsolete] public int MaxColdEmailsPerTariff {get; set;}
        [Obsolete] public int AdditionalColdEmailsPerTariff {get; set;}
        [Obsolete] public DateTime StartTariffDate {get; set;}
        [Obsolete] public DateTime EndTariffDate {get; set;}
        [Obsolete] public bool StreamEnabledApi {get; set;}
        [Obsolete] public bool EnabledLandings {get; set;}
        [Obsolete] public bool EnabledPostMailing {get; set;}
        [Obsolete] public bool EnabledBroadcasts {get; set;}
        [Obsolete] public bool EnabledRtmpBroadcasts {get; set;}
        [Obsolete] public bool EnabledWebinars {get; set;}

        /// <summary>
        /// When true after all merges, the write-back activates the webinar section and fills it.
        /// When false, it resets that section to defaults.
        /// </summary>
        public bool IncludeWebinar {get; set;}
        public int WebinarMaxStreamsCount {get; set;}
        public int WebinarMaxSpeakersCount {get; set;}
        public int WebinarMaxViewersPerStream {get; set;}
        public bool WebinarEnabledApi {get; set;}
        public bool WebinarEnabledLandings {get; set;}
        public bool WebinarEnabledColdEmails {get; set;}
        public int WebinarMaxColdEmailsPerTariff {get; set;}
        public int WebinarAdditionalColdEmailsPerTariff {get; set;}
        public bool WebinarEnabledPostMailing {get; set;}
        public bool WebinarFeatureEnabledBroadcasts {get; set;}
        public bool WebinarFeatureEnabledRtmpBroadcasts {get; set;}
        public bool WebinarFeatureEnabledWebinars {get; set;}
        public bool WebinarIncludePresentations {get; set;}

        /// <summary>
        /// Plays the same role for the broadcast section as IncludeWebinar does for the webinar
        /// section.
        /// </summary>
        public bool IncludeBroadcast {get; set;}
        public int BroadcastMaxStreamsCount {get; set;}
        public int BroadcastMaxSpeakersCount {get; set;}
        public int BroadcastMaxViewersPerStream {get; set;}
        public bool BroadcastEnabledApi {get; set;}
        public bool BroadcastEnabledLandings {get; set;}
        public bool BroadcastEnabledColdEmails {get; set;}
        public int BroadcastMaxColdEmailsPerTariff {get; set;}
        public int BroadcastAdditionalColdEmailsPerTariff {get; set;}
        public bool BroadcastEnabledPostMailing {get; set;}
        public bool BroadcastFeatureEnabledBroadcasts {get; set;}
        public bool BroadcastFeatureEnabledRtmpBroadcasts {get; set;}
        public bool BroadcastFeatureEnabledWebinars {get; set;}
        public bool BroadcastIncludePresentations {get; set;}

        public bool IncludeAnonymousAccessExpiresNotification {get; set;}

        #region Optional

        /// <summary>
        /// Starts at 0 rather than null, so when no manual value was copied, the first
        /// GetIntMaxValue merge takes the tariff's number. For example, GetIntMaxValue(0, 20) is
        /// 20, whereas a null start would give null.
        /// </summary>
        public int? MaxConferenceUsersCount {get; set;} = 0;

        public int? MaxConferencesCount {get; set;} = 0;

        public int? MaxAllConferencesUsersCount {get; set;} = 0;

        public int? MaxRecordingThreadCount {get; set;} = 0;

        public int? MaxRecordingsSize {get; set;} = 0;

        public int? LocalRecordingMaxDurationMinutes {get; set;} = 0;

        public int? PresentationsStorageSizeMb {get; set;} = 0;

        public int? WebinarPresentationsStorageSizeMb {get; set;} = 0;

        public int? BroadcastPresentationsStorageSizeMb {get; set;} = 0;

        #endregion
    }
}

/*
 * Computes a domain's effective feature set from its billing subscriptions and then fills in
 * tariff dates and tidies the calendar settings. The VCS tariff (or the "free" tariff when there
 * is neither a parent VCS subscription nor an active manual VCS subscription) is deep-cloned as
 * the base limits. Stream tariffs and manual subscriptions are then folded in section by section,
 * and dynamic per-resource limits are raised with max-style updates. Empty sections are filled
 * with defaults before the result is merged with the domain's own feature options. Tariff lookups
 * go through the cached tariffs service. The order of steps matters, because later steps read
 * values that earlier ones wrote.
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
/// Enricher whose single public entry point is EnrichAsync; every helper works on one mutable
/// DomainFeatureLimits or DomainFeatures instance that is passed down the call chain.
/// </summary>
public class NewSubscriptionEnrichmentComparer : INewDomainFeaturesEnricher
{
    public NewSubscriptionEnrichmentComparer(
        ICachedTariffsService tariffsService,
        IStreamTariffDatesApplier streamTariffDatesApplier)
    {
        _tariffsService = tariffsService;
        _streamTariffDatesApplier = streamTariffDatesApplier;
    }

    /// <summary>
    /// Builds the limits first, then sets the user-attributes flag and the tariff dates on the
    /// merged result, and sanitizes last so that the final calendar settings are the ones checked.
    /// </summary>
    public async Task<DomainFeatures> EnrichAsync(UserDomain domain)
    {
        // SubscriptionsCache may be null, in which case CreateActual receives null instead of a
        // subscription list.
        var actualSubscriptions = BillingSubscriptionsBatch.CreateActual(domain.SubscriptionsCache?.Subscriptions);

        var result = await MakeTariffFeaturesAsync(domain, actualSubscriptions);

        SubscriptionsFeaturesDomainEnricher.SetUserAttributesAvailable(result);

        await ApplyStreamTariffDates(domain, actualSubscriptions, result);

        ApplySanitization(result);

        return result;
    }

    /// <summary>
    /// Runs after every other step, so a calendar section with external calendars off cannot leave
    /// enrichment with a non-Talk integration settings object.
    /// </summary>
    private void ApplySanitization(DomainFeatures resultFeatures)
    {
        var calendarSettings = resultFeatures.Calendars;
        // The property pattern does not match a null Calendars, so a result without calendar
        // settings is left untouched.
        if (calendarSettings is {EnableExternalCalendars: false, IntegrationSettings: not TalkCalendarIntegrationSettings})
        {
            // For sanitization purposes, external calendars cannot have custom integrations settings if they are not enabled 
            resultFeatures.Calendars.SetIntegrationSettings(TalkCalendarIntegrationSettings.Create());
        }
    }

    /// <summary>
    /// Manual subscription dates are written first, and then the applier is called with the same
    /// result object, the domain id and the same actual batch.
    /// </summary>
    private async Task ApplyStreamTariffDates(UserDomain domain, BillingSubscriptionsBatch actualSubscriptions, DomainFeatures result)
    {
        ApplyManualStreamSubscriptionDates(actualSubscriptions, result);
        await _streamTariffDatesApplier.ApplyStreamTariffsDates(domain.Id, result, domain.SubscriptionsCache, actualSubscriptions);
    }

    /// <summary>
    /// For each of the Stream, Webinar and Broadcast products, copies the begin and end dates of
    /// the manual subscription found for that product onto the matching Stream section; a product
    /// without a manual subscription keeps its current dates.
    /// </summary>
    private static void ApplyManualStreamSubscriptionDates(BillingSubscriptionsBatch actualSubscriptions, DomainFeatures result)
    {
        var streamSubscription = actualSubscriptions.FindManualSubscription(TalkProduct.Stream);
        if (streamSubscription != null)
        {
            // The null-forgiving operator only silences the compiler: Nullable.Value throws
            // InvalidOperationException if a found manual subscription has no BeginDate or
            // EndDate.
            result.Stream.StartTariffDate = streamSubscription.BeginDate!.Value;
            result.Stream.EndTariffDate = streamSubscription.EndDate!.Value;
        }
        var webinarSubscription = actualSubscriptions.FindManualSubscription(TalkProduct.Webinar);
        if (webinarSubscription != null)
        {
            result.Stream.Webinar.StartTariffDate = webinarSubscription.BeginDate!.Value;
            result.Stream.Webinar.EndTariffDate = webinarSubscription.EndDate!.Value;
        }
        var broadcastSubscription = actualSubscriptions.FindManualSubscription(TalkProduct.Broadcast);
        if (broadcastSubscription != null)
        {
            result.Stream.Broadcast.StartTariffDate = broadcastSubscription.BeginDate!.Value;
            result.Stream.Broadcast.EndTariffDate = broadcastSubscription.EndDate!.Value;
        }
    }

    /// <summary>
    /// Layering order is VCS tariff base, then stream tariffs, then manual subscriptions, then
    /// dynamic VCS and stream limits, then defaults for sections that are still empty, then the
    /// merge with domain options, and finally enabling of the stream auto mode. Moving a step
    /// changes which values the later max-style updates compare against.
    /// </summary>
    private async Task<DomainFeatures> MakeTariffFeaturesAsync(UserDomain domain, BillingSubscriptionsBatch actualSubscriptions)
    {
        var manualVcsSubscription = actualSubscriptions.FindManualVcsSubscription();
        // Any active manual VCS subscription stops the fallback to the "free" tariff in both
        // GetVcsTariff calls.
        var hasActiveManualSubscription = manualVcsSubscription != null;
        // Starts from an empty DomainFeatureLimits when no VCS tariff is resolved, for example
        // when a manual VCS subscription exists but no parent VCS subscription does.
        var resultingFeatureLimits = await ApplyVcsTariff(actualSubscriptions, hasActiveManualSubscription);
        // The flags only report stream tariffs that were fetched by id; they are used after the
        // merge, because activation is done on DomainFeatures and not on the limits.
        var (webinarEnabled, broadcastEnabled) = await ApplyStreamTariffs(actualSubscriptions, resultingFeatureLimits);

        //Применение ручных подписок
        var subscriptions = actualSubscriptions.FindManualSubscriptions();
        // Each manual subscription's own FeatureLimits is summed into the accumulated limits one
        // section at a time.
        foreach (var subscription in subscriptions)
            AddLimits(resultingFeatureLimits, subscription.FeatureLimits);

        //Применение параметров динамических тарифов ВКС и СТРИМ
        await ApplyDynamicTariffLimits(actualSubscriptions, hasActiveManualSubscription, resultingFeatureLimits);

        // Fills only sections that are still null, so every section listed there is non-null when
        // the merger runs.
        FillInEmptyLimitsWithDefaults(resultingFeatureLimits);

        // Merges the domain's FeatureOptions with the computed limits into the DomainFeatures
        // object that is returned.
        var result = FeatureLimitsMerger.MergeLimitsAndSettings(domain.FeatureOptions, resultingFeatureLimits);

        //Включение параметров динамических тарифов СТРИМ
        ApplyStreamTariffsEnabledOptions(result, webinarEnabled, broadcastEnabled);

        return result;
    }

    /// <summary>
    /// VCS dynamic limits are applied before stream ones; the two groups touch different sections,
    /// except that both only raise values.
    /// </summary>
    private async Task ApplyDynamicTariffLimits(BillingSubscriptionsBatch actualSubscriptions, bool hasActiveManualSubscription,
        DomainFeatureLimits resultingFeatureLimits)
    {
        await ApplyDynamicVcsLimits(actualSubscriptions, hasActiveManualSubscription, resultingFeatureLimits);
        await ApplyDynamicStreamLimits(actualSubscriptions, resultingFeatureLimits);
    }

    /// <summary>
    /// Only billing stream subscriptions that have a TariffId and no FeatureLimits of their own are
    /// handled here, the same subscriptions that ApplyStreamTariffs fetched by tariff id.
    /// </summary>
    private async Task ApplyDynamicStreamLimits(BillingSubscriptionsBatch actualSubscriptions, DomainFeatureLimits resultingFeatureLimits)
    {
        var subscriptions = actualSubscriptions.FindBillingStreamSubscriptions();

        foreach (var subscription in subscriptions)
        {
            if (subscription.FeatureLimits is {} || subscription.TariffId is null)
                continue;

            var tariff = await _tariffsService.GetTariffById(subscription.TariffId);
            var tariffLimits = tariff.FeatureLimits;

            // The batch-wide resource counts are read again for each matching subscription;
            // because every update takes a maximum, repeating it with the same counts does not
            // raise the values further.
            ApplyStreamDynamicTariffLimits(actualSubscriptions, resultingFeatureLimits, tariffLimits);
        }
    }

    /// <summary>
    /// Returns without changes when no VCS tariff is resolved, so a domain with only manual VCS
    /// subscriptions gets no dynamic VCS limits.
    /// </summary>
    private async Task ApplyDynamicVcsLimits(BillingSubscriptionsBatch actualSubscriptions, bool hasActiveManualSubscription,
        DomainFeatureLimits resultingFeatureLimits)
    {
        var vcsTariff = await GetVcsTariff(actualSubscriptions, hasActiveManualSubscription);
        if (vcsTariff == null)
            return;

        // Kiosk becomes available when it already was, when a modificator includes it, or when any
        // kiosks were bought. Its max count is the larger of the existing count (0 when there is
        // no kiosk section) and the bought count. For example, an existing 2 and 5 bought kiosks
        // give 5.
        resultingFeatureLimits.Kiosk = new KioskFeatureLimit(
            resultingFeatureLimits.Kiosk?.Available == true || actualSubscriptions.HasModificator(m => m.IncludeKiosk) || actualSubscriptions.GetResourceCount(r => r.KiosksCount) > 0,
            Math.Max(resultingFeatureLimits.Kiosk?.MaxKioskCount ?? 0, actualSubscriptions.GetResourceCount(r => r.KiosksCount)));
        // These two conferencing updates must come before the recording thread count and the
        // whiteboard factor below, because both read the values written here.
        resultingFeatureLimits.Conferencing.MaxAllConferencesUsersCount = resultingFeatureLimits.Conferencing.MaxAllConferencesUsersCount.Max(GetMaxAllConferencesUsersCount(vcsTariff, actualSubscriptions));
        resultingFeatureLimits.Conferencing.MaxConferencesCount = resultingFeatureLimits.Conferencing.MaxConferencesCount.Max(GetMaxConferencesCount(vcsTariff, actualSubscriptions));

        // Ensures Recording exists, so the null-forgiving access in GetMaxRecordingThreadCount is
        // backed by this assignment.
        resultingFeatureLimits.Recording ??= new RecordingFeatureLimit();
        resultingFeatureLimits.Recording.Available = resultingFeatureLimits.Recording.Available || GetIncludeRecording(vcsTariff, actualSubscriptions);
        resultingFeatureLimits.Recording.MaxThreadCount = GetMaxRecordingThreadCount(vcsTariff, resultingFeatureLimits);
        // Unlike the neighbouring fields, the recordings size is replaced outright by the
        // tariff-derived value instead of taking a maximum.
        resultingFeatureLimits.Recording.MaxRecordingsSize = GetMaxRecordingsSize(vcsTariff, actualSubscriptions);

        resultingFeatureLimits.Whiteboard ??= new WhiteboardFeatureLimit();
        // Corporate tariffs scale whiteboards by the total user limit, trial tariffs get a factor
        // of 1, and all others scale by the conference count. An unlimited base counts as 0, so
        // the existing whiteboard count is kept.
        double whiteboardFactor;
        if (vcsTariff.HasNamedId("corporate"))
            whiteboardFactor = (resultingFeatureLimits.Conferencing.MaxAllConferencesUsersCount.IsUnlimited ? 0 : resultingFeatureLimits.Conferencing.MaxAllConferencesUsersCount.Limit) * (vcsTariff.FeatureLimits.Whiteboard?.WhiteboardsPerAllConferencesUsersMultiplier ?? 0.0);
        else if (TariffName.IsTrial(vcsTariff.NamedId))
            whiteboardFactor = 1.0;
        else
            whiteboardFactor = (resultingFeatureLimits.Conferencing.MaxConferencesCount.IsUnlimited ? 0 : resultingFeatureLimits.Conferencing.MaxConferencesCount.Limit) * (vcsTariff.FeatureLimits.Whiteboard?.WhiteboardsPerConferenceMultiplier ?? 0.0);
        // For example, a corporate limit of 50 users and a multiplier of 0.25 give 12.5, which
        // rounds away from zero to 13. That value is then compared with the existing count, so the
        // count never drops.
        resultingFeatureLimits.Whiteboard.MaxWhiteboardsCount = Math.Max((int)Math.Round(whiteboardFactor, MidpointRounding.AwayFromZero), resultingFeatureLimits.Whiteboard.MaxWhiteboardsCount);

        // Telemetry, DLP and messenger follow the same rule: create a default section if it is
        // missing, then set Available when it was already true or when the subscriptions include
        // it.
        resultingFeatureLimits.ClientsTelemetry ??= ClientsTelemetryFeatureLimit.CreateDefault();
        resultingFeatureLimits.ClientsTelemetry.Available = resultingFeatureLimits.ClientsTelemetry.Available || actualSubscriptions.HasModificator(x => x.IncludeClientsTelemetry);

        resultingFeatureLimits.Dlp ??= DlpFeatureLimit.CreateDefault();
        resultingFeatureLimits.Dlp.Available =  resultingFeatureLimits.Dlp.Available || actualSubscriptions.HasModificator(x => x.IncludeDlp);

        resultingFeatureLimits.Messenger ??= MessengerFeatureLimit.CreateDefault();
        resultingFeatureLimits.Messenger.Available = resultingFeatureLimits.Messenger.Available || actualSubscriptions.IncludeMessenger();

        var deepFakeDetectionsCount = actualSubscriptions.GetResourceCount(r => r.DeepFakeDetectionsCount);
        // Nothing changes unless some deep-fake detections were bought, so an existing section is
        // not reset by a zero count.
        if (deepFakeDetectionsCount > 0)
        {
            resultingFeatureLimits.DeepFakeDetector ??= DeepFakeDetectorFeatureLimit.CreateDefault();
            resultingFeatureLimits.DeepFakeDetector.Available = true;
            // An unlimited existing limit counts as 0 here, so the result becomes the bought
            // count. For example, an unlimited limit with 20 bought detections gives a limit of
            // 20.
            var maxDetectionsCount = resultingFeatureLimits.DeepFakeDetector.MaxDetectionsCount.IsUnlimited
                ? 0
                : resultingFeatureLimits.DeepFakeDetector.MaxDetectionsCount.Limit;
            resultingFeatureLimits.DeepFakeDetector.MaxDetectionsCount = NumberLimit.FromNumber(Math.Max(maxDetectionsCount, deepFakeDetectionsCount));
        }
    }

    /// <summary>
    /// Runs on the merged DomainFeatures. Auto mode is switched on when either stream tariff is
    /// enabled, and only the enabled section is activated; the null-conditional skips a section
    /// that is missing.
    /// </summary>
    private void ApplyStreamTariffsEnabledOptions(DomainFeatures domainFeatures, bool webinarEnabled, bool broadcastEnabled)
    {
        if (!webinarEnabled && !broadcastEnabled)
            return;

        domainFeatures.Stream.AutoModeEnabled = true;
        if (webinarEnabled)
            domainFeatures.Stream.Webinar?.Activate();
        if (broadcastEnabled)
            domainFeatures.Stream.Broadcast?.Activate();
    }

    /// <summary>
    /// For each billing stream subscription, uses its own FeatureLimits when present; otherwise it
    /// fetches the tariff by id and takes that tariff's limits. Only fetched tariffs can set the
    /// enabled flags. Once a flag is true it stays true across later subscriptions, so one enabling
    /// tariff is enough.
    /// </summary>
    private async Task<(bool, bool)> ApplyStreamTariffs(BillingSubscriptionsBatch subscriptions, DomainFeatureLimits resultingFeatureLimits)
    {
        var webinarTariffEnabled = false;
        var broadcastTariffEnabled = false;
        foreach (var subscription in subscriptions.FindBillingStreamSubscriptions())
        {
            var tariffLimits = subscription.FeatureLimits;
            if (subscription.FeatureLimits is null && subscription.TariffId is not null)
            {
                tariffLimits = (await _tariffsService.GetTariffById(subscription.TariffId)).FeatureLimits;
                if (!webinarTariffEnabled)
                    webinarTariffEnabled = tariffLimits.Webinar?.Available is true;
                if (!broadcastTariffEnabled)
                    broadcastTariffEnabled = tariffLimits.Broadcast?.Available is true;
            }
            // Adds the chosen limits into the accumulated limits; when a subscription has neither
            // FeatureLimits nor a TariffId, its null FeatureLimits is what gets passed.
            AddLimits(resultingFeatureLimits, tariffLimits);
        }

        return (webinarTariffEnabled, broadcastTariffEnabled);
    }

    /// <summary>
    /// Raises the webinar and broadcast limits to at least the values derived from the subscription
    /// batch for one stream tariff. Every numeric field takes a maximum, so existing higher values
    /// survive.
    /// </summary>
    private static void ApplyStreamDynamicTariffLimits(BillingSubscriptionsBatch subscriptions, DomainFeatureLimits resultingFeatureLimits, DomainFeatureLimits tariffLimits)
    {
        // True only when the Webinar or the Broadcast section of the tariff has broadcasts,
        // webinars and RTMP broadcasts all enabled; any single missing flag makes that section's
        // test fail.
        var webinarBroadcastEnabled = tariffLimits.Webinar?.EnabledEventTypes is {EnabledBroadcasts: true, EnabledWebinars: true, EnabledRtmpBroadcasts: true} || 
                                      tariffLimits.Broadcast?.EnabledEventTypes is {EnabledBroadcasts: true, EnabledWebinars: true, EnabledRtmpBroadcasts: true};
        var streamParams = subscriptions.GetStreamParams(webinarBroadcastEnabled, tariffLimits.Webinar?.Available ?? false, tariffLimits.Broadcast?.Available ?? false);

        //Включение всего СТРИМ-тарифа по подпискам вебинаров/трансляций
        if (streamParams.IncludeWebinar || streamParams.IncludeBroadcast)
            resultingFeatureLimits.Stream ??= new StreamFeatureLimit(true);
        // When the tariff has no Webinar section but the batch includes webinars, the accumulated
        // Webinar section is replaced by a new enabled one before the max updates below run.
        if (streamParams.IncludeWebinar && tariffLimits.Webinar is null)
            resultingFeatureLimits.Webinar = new WebinarFeatureLimit(true);
        if (streamParams.IncludeBroadcast && tariffLimits.Broadcast is null)
            resultingFeatureLimits.Broadcast = new BroadcastFeatureLimit(true);

        //Тарифные параметры вебинаров/трансляций
        resultingFeatureLimits.Webinar ??= new WebinarFeatureLimit();
        resultingFeatureLimits.Webinar.MaxStreamsCount = Math.Max(resultingFeatureLimits.Webinar.MaxStreamsCount, streamParams.WebinarMaxStreamsCount);
        resultingFeatureLimits.Webinar.MaxSpeakersCount = Math.Max(resultingFeatureLimits.Webinar.MaxSpeakersCount, streamParams.WebinarMaxSpeakersCount);
        resultingFeatureLimits.Webinar.MaxViewersPerStream = Math.Max(resultingFeatureLimits.Webinar.MaxViewersPerStream, streamParams.WebinarMaxViewersCount);
        // Cold-email quotas come from batch resource counts and separate additional-email totals
        // rather than from the stream params.
        resultingFeatureLimits.Webinar.MaxColdEmailsPerTariff =
            Math.Max(resultingFeatureLimits.Webinar.MaxColdEmailsPerTariff, subscriptions.GetResourceCount(r => r.WebinarEmailsCount));
        resultingFeatureLimits.Webinar.AdditionalColdEmailsPerTariff = Math.Max(resultingFeatureLimits.Webinar.AdditionalColdEmailsPerTariff,
            subscriptions.GetWebinarAdditionalEmailsCount());
        resultingFeatureLimits.Broadcast ??= new BroadcastFeatureLimit();
        resultingFeatureLimits.Broadcast.MaxStreamsCount = Math.Max(resultingFeatureLimits.Broadcast.MaxStreamsCount, streamParams.BroadcastMaxStreamsCount);
        resultingFeatureLimits.Broadcast.MaxSpeakersCount = Math.Max(resultingFeatureLimits.Broadcast.MaxSpeakersCount, streamParams.BroadcastMaxSpeakersCount);
        resultingFeatureLimits.Broadcast.MaxViewersPerStream =
            Math.Max(resultingFeatureLimits.Broadcast.MaxViewersPerStream, streamParams.BroadcastMaxViewersCount);
        resultingFeatureLimits.Broadcast.MaxColdEmailsPerTariff =
            Math.Max(resultingFeatureLimits.Broadcast.MaxColdEmailsPerTariff, subscriptions.GetResourceCount(r => r.BroadcastEmailsCount));
        resultingFeatureLimits.Broadcast.AdditionalColdEmailsPerTariff = Math.Max(resultingFeatureLimits.Broadcast.AdditionalColdEmailsPerTariff,
            subscriptions.GetBroadcastAdditionalEmailsCount());
    }

    /// <summary>
    /// Deep-clones the tariff limits, so later in-place updates do not modify the Tariff object
    /// returned by the service.
    /// </summary>
    private async Task<DomainFeatureLimits> ApplyVcsTariff(BillingSubscriptionsBatch actualSubscriptions, bool hasActiveManualSubscription)
    {
        var resultingFeatureLimits = new DomainFeatureLimits();
        var vcsTariff = await GetVcsTariff(actualSubscriptions, hasActiveManualSubscription);
        if (vcsTariff != null)
            resultingFeatureLimits = vcsTariff.FeatureLimits.DeepClone();
        return resultingFeatureLimits;
    }

    /// <summary>
    /// Public and static, so it can be called without an instance. Only null sections are replaced
    /// by their CreateDefault value, so sections filled by the tariff, by subscriptions or by the
    /// dynamic limits are left as they are.
    /// </summary>
    public static void FillInEmptyLimitsWithDefaults(DomainFeatureLimits featureLimits)
    {
        featureLimits.ActivityMetrics ??= ActivityMetricsFeatureLimit.CreateDefault();
        featureLimits.Applications ??= ApplicationsFeatureLimit.CreateDefault();
        featureLimits.Billing ??= BillingFeatureLimit.CreateDefault();
        featureLimits.Calendars ??= CalendarsFeatureLimit.CreateDefault();
        featureLimits.ChangeDomainName ??= ChangeDomainNameFeatureLimit.CreateDefault();
        featureLimits.Chat ??= ChatFeatureLimit.CreateDefault();
        featureLimits.CiscoJabberExternalMeeting ??= CiscoJabberExternalMeetingFeatureLimit.CreateDefault();
        featureLimits.ConferenceHistory ??= ConferenceHistoryFeatureLimit.CreateDefault();
        featureLimits.Conferencing ??= ConferencingFeatureLimit.CreateDefault();
        featureLimits.CorpTelephony ??= CorpTelephonyFeatureLimit.CreateDefault();
        featureLimits.DomainReport ??= DomainReportFeatureLimit.CreateDefault();
        featureLimits.Kiosk ??= KioskFeatureLimit.CreateDefault();
        featureLimits.Messenger ??= MessengerFeatureLimit.CreateDefault();
        featureLimits.NativeMobileConferencing ??= NativeMobileConferencingFeatureLimit.CreateDefault();
        featureLimits.NativeMobileChats ??= NativeMobileChatsFeatureLimit.CreateDefault();
        featureLimits.Notes ??= NotesFeatureLimit.CreateDefault();
        featureLimits.PersonalCustomVirtualBackgrounds ??= PersonalCustomVirtualBackgroundsFeatureLimit.CreateDefault();
        featureLimits.PrivateFileStorage ??= PrivateFileStorageFeatureLimit.CreateDefault();
        featureLimits.Recording ??= RecordingFeatureLimit.CreateDefault();
        featureLimits.Routing ??= RoutingFeatureLimit.CreateDefault();
        featureLimits.ServiceMenu ??= ServiceMenuFeatureLimit.CreateDefault();
        featureLimits.SimultaneousTranslation ??= SimultaneousTranslationFeatureLimit.CreateDefault();
        featureLimits.Sip ??= SipFeatureLimit.CreateDefault();
        featureLimits.Transcribing ??= TranscribingFeatureLimit.CreateDefault();
        featureLimits.Whiteboard ??= WhiteboardFeatureLimit.CreateDefault();
        featureLimits.NeuralNetworkVirtualBackgrounds ??= NeuralNetworkVirtualBackgroundsFeatureLimit.CreateDefault();
        featureLimits.UserAttributes ??= UserAttributesFeatureLimit.CreateDefault();
        featureLimits.Federations ??= FederationsFeatureLimit.CreateDefault();
        featureLimits.Presentations ??= PresentationsFeatureLimit.CreateDefault();
        featureLimits.Timer ??= TimerFeatureLimit.CreateDefault();
        featureLimits.DeepFakeDetector ??= DeepFakeDetectorFeatureLimit.CreateDefault();
        featureLimits.ClientsTelemetry ??= ClientsTelemetryFeatureLimit.CreateDefault();
        featureLimits.Dlp ??= DlpFeatureLimit.CreateDefault();
        featureLimits.MediaExporters ??= MediaExportersFeatureLimit.CreateDefault();
        featureLimits.Surveys ??= SurveysFeatureLimit.CreateDefault();
        featureLimits.Soundpad ??= SoundpadFeatureLimit.CreateDefault();
        featureLimits.Onboarding ??= OnboardingFeatureLimit.CreateDefault();
        featureLimits.Beautification ??= BeautificationFeatureLimit.CreateDefault();
        featureLimits.Agenda ??= AgendaFeatureLimit.CreateDefault();
        featureLimits.StreamRecognition ??= StreamRecognitionFeatureLimit.CreateDefault();
        featureLimits.Webhooks ??= WebhooksFeatureLimit.CreateDefault();
        featureLimits.Stream ??= StreamFeatureLimit.CreateDefault();
        featureLimits.Webinar ??= WebinarFeatureLimit.CreateDefault();
        featureLimits.Broadcast ??= BroadcastFeatureLimit.CreateDefault();
        featureLimits.MobilePush ??= MobilePushFeatureLimit.CreateDefault();
    }

    /// <summary>
    /// Combines the second set into the first for each section listed here, using the section's
    /// Summarize and assigning the result back, so Summarize's return value becomes the new
    /// section. The second argument is not modified by this method.
    /// </summary>
    private void AddLimits(DomainFeatureLimits firstDomainFeatureLimits, DomainFeatureLimits secondDomainFeatureSettings)
    {
        firstDomainFeatureLimits.ActivityMetrics = firstDomainFeatureLimits.ActivityMetrics.Summarize(secondDomainFeatureSettings.ActivityMetrics);
        firstDomainFeatureLimits.Applications = firstDomainFeatureLimits.Applications.Summarize(secondDomainFeatureSettings.Applications);
        firstDomainFeatureLimits.Billing = firstDomainFeatureLimits.Billing.Summarize(secondDomainFeatureSettings.Billing);
        firstDomainFeatureLimits.Calendars = firstDomainFeatureLimits.Calendars.Summarize(secondDomainFeatureSettings.Calendars);
        firstDomainFeatureLimits.ChangeDomainName = firstDomainFeatureLimits.ChangeDomainName.Summarize(secondDomainFeatureSettings.ChangeDomainName);
        firstDomainFeatureLimits.Chat = firstDomainFeatureLimits.Chat.Summarize(secondDomainFeatureSettings.Chat);
        firstDomainFeatureLimits.CiscoJabberExternalMeeting = firstDomainFeatureLimits.CiscoJabberExternalMeeting.Summarize(secondDomainFeatureSettings.CiscoJabberExternalMeeting);
        firstDomainFeatureLimits.ConferenceHistory = firstDomainFeatureLimits.ConferenceHistory.Summarize(secondDomainFeatureSettings.ConferenceHistory);
        firstDomainFeatureLimits.Conferencing = firstDomainFeatureLimits.Conferencing.Summarize(secondDomainFeatureSettings.Conferencing);
        firstDomainFeatureLimits.CorpTelephony = firstDomainFeatureLimits.CorpTelephony.Summarize(secondDomainFeatureSettings.CorpTelephony);
        firstDomainFeatureLimits.DomainReport = firstDomainFeatureLimits.DomainReport.Summarize(secondDomainFeatureSettings.DomainReport);
        firstDomainFeatureLimits.Kiosk = firstDomainFeatureLimits.Kiosk.Summarize(secondDomainFeatureSettings.Kiosk);
        firstDomainFeatureLimits.Messenger = firstDomainFeatureLimits.Messenger.Summarize(secondDomainFeatureSettings.Messenger);
        firstDomainFeatureLimits.NativeMobileConferencing = firstDomainFeatureLimits.NativeMobileConferencing.Summarize(secondDomainFeatureSettings.NativeMobileConferencing);
        firstDomainFeatureLimits.NativeMobileChats = firstDomainFeatureLimits.NativeMobileChats.Summarize(secondDomainFeatureSettings.NativeMobileChats);
        firstDomainFeatureLimits.Notes = firstDomainFeatureLimits.Notes.Summarize(secondDomainFeatureSettings.Notes);
        firstDomainFeatureLimits.PersonalCustomVirtualBackgrounds = firstDomainFeatureLimits.PersonalCustomVirtualBackgrounds.Summarize(secondDomainFeatureSettings.PersonalCustomVirtualBackgrounds);
        firstDomainFeatureLimits.PrivateFileStorage = firstDomainFeatureLimits.PrivateFileStorage.Summarize(secondDomainFeatureSettings.PrivateFileStorage);
        firstDomainFeatureLimits.Recording = firstDomainFeatureLimits.Recording.Summarize(secondDomainFeatureSettings.Recording);
        firstDomainFeatureLimits.Routing = firstDomainFeatureLimits.Routing.Summarize(secondDomainFeatureSettings.Routing);
        firstDomainFeatureLimits.ServiceMenu = firstDomainFeatureLimits.ServiceMenu.Summarize(secondDomainFeatureSettings.ServiceMenu);
        firstDomainFeatureLimits.SimultaneousTranslation = firstDomainFeatureLimits.SimultaneousTranslation.Summarize(secondDomainFeatureSettings.SimultaneousTranslation);
        firstDomainFeatureLimits.Sip = firstDomainFeatureLimits.Sip.Summarize(secondDomainFeatureSettings.Sip);
        firstDomainFeatureLimits.Transcribing = firstDomainFeatureLimits.Transcribing.Summarize(secondDomainFeatureSettings.Transcribing);
        firstDomainFeatureLimits.Whiteboard = firstDomainFeatureLimits.Whiteboard.Summarize(secondDomainFeatureSettings.Whiteboard);
        firstDomainFeatureLimits.NeuralNetworkVirtualBackgrounds = firstDomainFeatureLimits.NeuralNetworkVirtualBackgrounds.Summarize(secondDomainFeatureSettings.NeuralNetworkVirtualBackgrounds);
        firstDomainFeatureLimits.UserAttributes = firstDomainFeatureLimits.UserAttributes.Summarize(secondDomainFeatureSettings.UserAttributes);
        firstDomainFeatureLimits.Federations = firstDomainFeatureLimits.Federations.Summarize(secondDomainFeatureSettings.Federations);
        firstDomainFeatureLimits.Presentations = firstDomainFeatureLimits.Presentations.Summarize(secondDomainFeatureSettings.Presentations);
        firstDomainFeatureLimits.Timer = firstDomainFeatureLimits.Timer.Summarize(secondDomainFeatureSettings.Timer);
        firstDomainFeatureLimits.DeepFakeDetector = firstDomainFeatureLimits.DeepFakeDetector.Summarize(secondDomainFeatureSettings.DeepFakeDetector);
        firstDomainFeatureLimits.ClientsTelemetry = firstDomainFeatureLimits.ClientsTelemetry.Summarize(secondDomainFeatureSettings.ClientsTelemetry);
        firstDomainFeatureLimits.Dlp = firstDomainFeatureLimits.Dlp.Summarize(secondDomainFeatureSettings.Dlp);
        firstDomainFeatureLimits.MediaExporters = firstDomainFeatureLimits.MediaExporters.Summarize(secondDomainFeatureSettings.MediaExporters);
        firstDomainFeatureLimits.Surveys = firstDomainFeatureLimits.Surveys.Summarize(secondDomainFeatureSettings.Surveys);
        firstDomainFeatureLimits.Soundpad = firstDomainFeatureLimits.Soundpad.Summarize(secondDomainFeatureSettings.Soundpad);
        firstDomainFeatureLimits.Onboarding = firstDomainFeatureLimits.Onboarding.Summarize(secondDomainFeatureSettings.Onboarding);
        firstDomainFeatureLimits.Beautification = firstDomainFeatureLimits.Beautification.Summarize(secondDomainFeatureSettings.Beautification);
        firstDomainFeatureLimits.Agenda = firstDomainFeatureLimits.Agenda.Summarize(secondDomainFeatureSettings.Agenda);
        firstDomainFeatureLimits.StreamRecognition = firstDomainFeatureLimits.StreamRecognition.Summarize(secondDomainFeatureSettings.StreamRecognition);
        firstDomainFeatureLimits.Webhooks = firstDomainFeatureLimits.Webhooks.Summarize(secondDomainFeatureSettings.Webhooks);
        firstDomainFeatureLimits.Stream = firstDomainFeatureLimits.Stream.Summarize(secondDomainFeatureSettings.Stream);
        firstDomainFeatureLimits.Broadcast = firstDomainFeatureLimits.Broadcast.Summarize(secondDomainFeatureSettings.Broadcast);
        firstDomainFeatureLimits.Webinar = firstDomainFeatureLimits.Webinar.Summarize(secondDomainFeatureSettings.Webinar);
        firstDomainFeatureLimits.MobilePush = firstDomainFeatureLimits.MobilePush.Summarize(secondDomainFeatureSettings.MobilePush);
    }

    /// <summary>
    /// A parent VCS subscription's tariff takes precedence. The "free" tariff is fetched as of the
    /// current UTC time only when no parent tariff is found and no manual VCS subscription is
    /// active, so the method returns null in the remaining case.
    /// </summary>
    private async Task<Tariff?> GetVcsTariff(BillingSubscriptionsBatch actualSubscriptions, bool hasActiveManualSubscription)
    {
        var tariffSubscription = actualSubscriptions.FindParentVcsSubscription();
        var vcsTariff = tariffSubscription == null ? null : await _tariffsService.GetTariffById(tariffSubscription.TariffId);
        if (vcsTariff == null && !hasActiveManualSubscription)
            vcsTariff = await _tariffsService.GetTariffByNamedId("free", DateTime.UtcNow);
        return vcsTariff;
    }

    /// <summary>
    /// Free tariffs get no recording storage, prof tariffs get ten per bought room (3 rooms give
    /// 30), and any other tariff is unlimited.
    /// </summary>
    private static NumberLimit GetMaxRecordingsSize(Tariff tariff, BillingSubscriptionsBatch subscriptions)
    {
        if (tariff.HasNamedId("free"))
            return NumberLimit.Zero;
        if (tariff.HasNamedId("prof"))
            return NumberLimit.FromNumber(subscriptions.GetResourceCount(r => r.RoomsCount) * 10);
        return NumberLimit.Unlimited;
    }

    /// <summary>
    /// Only prof tariffs depend on bought rooms; free and every other tariff include recording.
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
    /// Only corporate tariffs cap the total users, at the bought user count; free and the rest are
    /// unlimited.
    /// </summary>
    private static NumberLimit GetMaxAllConferencesUsersCount(Tariff tariff, BillingSubscriptionsBatch subscriptions)
    {
        if (tariff.HasNamedId("free"))
            return NumberLimit.Unlimited;
        if (tariff.HasNamedId("corporate"))
            return NumberLimit.FromNumber(subscriptions.GetResourceCount(r => r.UsersCount));
        return NumberLimit.Unlimited;
    }

    private static NumberLimit GetMaxConferencesCount(Tariff tariff, BillingSubscriptionsBatch subscriptions)
    {
        if (tariff.HasNamedId("free") || TariffName.IsTrial(tariff.NamedId))
            return tariff.FeatureLimits.Conferencing.MaxConferencesCount;
        if (tariff.HasNamedId("corporate"))
            return NumberLimit.Unlimited;
        return NumberLimit.FromNumber(subscriptions.GetResourceCount(r => r.RoomsCount));
    }

    /// <summary>
    /// Reads the conferencing values written earlier in ApplyDynamicVcsLimits. Corporate tariffs
    /// allow the total user limit divided by 10, and others allow the conference count, each
    /// compared with the current thread count.
    /// </summary>
    private static NumberLimit GetMaxRecordingThreadCount(Tariff tariff, DomainFeatureLimits features)
    {
        if (tariff.HasNamedId("corporate"))
            return features.Recording!.MaxThreadCount.Max(features.Conferencing.MaxAllConferencesUsersCount / 10);
        return features.Recording!.MaxThreadCount.Max(features.Conferencing.MaxConferencesCount);
    }

    /// <summary>
    /// Single source for tariff lookups by id and by named id; it is queried again on every
    /// enrichment, including twice for the VCS tariff.
    /// </summary>
    private readonly ICachedTariffsService _tariffsService;
    /// <summary>
    /// Applies stream tariff dates after the manual subscription dates have been written.
    /// </summary>
    private readonly IStreamTariffDatesApplier _streamTariffDatesApplier;
}

/*
 * Computes a domain's effective feature set from its billing subscriptions and the tariffs they
 * point to, then writes that set back into the domain's feature settings. A private accumulator,
 * CombinedTariffFeatures, gathers every value. When the domain's tariff is still valid, the
 * accumulator is first seeded from the domain's own settings. The parent VCS tariff and each
 * stream tariff are then merged in, with flags OR-ed and limits raised to the larger value.
 * ApplyTariffFeatures copies the result out. EnrichAsync then recomputes the tariff end date and
 * the webinar and broadcast tariff dates, and EnrichFutureFeatures repeats the merge for future
 * subscriptions into a caller-supplied feature object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelnoVik.Talk.Billing.Common.Domain;
using TelnoVik.Talk.Billing.Domain;
using TelnoVik.Talk.Billing.Subscriptions.Domain;
using TelnoVik.Talk.Billing.Tariffs.Domain;
using TelnoVik.Talk.Billing.Tariffs.Services;
using TelnoVik.Talk.UserDomains.Configuration.Calendar;
using TelnoVik.Talk.UserDomains.Domain;

// ReSharper disable ReplaceWithStringIsNullOrEmpty

namespace TelnoVik.Talk.UserDomains.Services.DomainEnrichers;

/// <summary>
/// Implements IDomainEnricher. It holds no per-call state, so each call builds a fresh accumulator
/// and mutates only the domain or feature object it is given.
/// </summary>
public class SubscriptionsFeaturesDomainEnricher : IDomainEnricher
{
    /// <summary>
    /// Used for every tariff lookup here: by id for subscription tariffs, and by named id for the
    /// free fallback.
    /// </summary>
    private readonly ICachedTariffsService _tariffsService;

    public SubscriptionsFeaturesDomainEnricher(ICachedTariffsService tariffsService)
    {
        this._tariffsService = tariffsService;
    }

    /// <summary>
    /// Order matters here. Features are applied before the stream dates are set because
    /// ApplyTariffFeatures may replace Stream.Webinar and Stream.Broadcast with new objects. The
    /// dates written afterwards land on those final objects.
    /// </summary>
    public async Task EnrichAsync(UserDomain domain)
    {
        // The null-conditional passes null to CreateActual when the domain has no subscriptions
        // cache.
        var actualSubscriptions = BillingSubscriptionsBatch.CreateActual(domain.SubscriptionsCache?.Subscriptions);

        // Holds the merged view of the domain seed, the VCS tariff and the stream tariffs. Nothing
        // has been written to the domain yet.
        var tariffFeatures = await MakeTariffFeaturesAsync(domain, actualSubscriptions);

        // Overwrites domain.Features in place with the merged values.
        ApplyTariffFeatures(tariffFeatures, domain.Features);

        // The new end date is computed before ApplyTariffValidUntil runs, so MakeTariffValidUntil
        // still reads the old domain.TariffValidUntil.
        ApplyTariffValidUntil(MakeTariffValidUntil(domain), domain);

        // Runs last so that the start and end dates are applied to the webinar and broadcast
        // objects left by ApplyTariffFeatures.
        await ApplyStreamTariffsDates(domain, actualSubscriptions);
    }

    /// <summary>
    /// Builds what the features will be under future subscriptions and writes them into
    /// resultFeatures, not into domain.Features. Unlike the current path, the domain's own settings
    /// are not used as a seed, there is no free-tariff fallback and trial tariffs are not skipped.
    /// Tariff end dates and stream dates are also left untouched.
    /// </summary>
    public async Task EnrichFutureFeatures(UserDomain domain, DomainFeatures resultFeatures)
    {
        // CreateFuture selects the future subscriptions in the same way that CreateActual selects
        // current ones in EnrichAsync.
        var futureSubscriptions = BillingSubscriptionsBatch.CreateFuture(domain.SubscriptionsCache?.Subscriptions);
        // A fresh accumulator, so every flag starts false and the nullable limits start at 0.
        var futureTariffFeatures = new CombinedTariffFeatures();

        // Only the parent VCS subscription matters here. If none is found, no conferencing
        // features are merged at all.
        var futureVcsSubscription = futureSubscriptions.FindParentVcsSubscription();
        var futureVcsTariff = futureVcsSubscription != null
            ? await _tariffsService.GetTariffById(futureVcsSubscription.TariffId)
            : null;

        // If the tariff lookup returns null, the VCS step is skipped and only stream tariffs
        // contribute.
        if (futureVcsTariff != null)
        {
            FillFeaturesFromVcsTariff(futureTariffFeatures, futureVcsTariff, futureSubscriptions);
        }

        // Stream features are merged even when there is no future VCS tariff.
        await MakeStreamFeatures(futureSubscriptions, futureTariffFeatures);

        // Fields that only the domain seed can set, such as IncludeMessenger and the obsolete
        // stream fields, stay at their defaults. They are written into resultFeatures as such.
        ApplyTariffFeatures(futureTariffFeatures, resultFeatures);
    }

    /// <summary>
    /// Seeds from the domain, then merges the VCS tariff, then the stream tariffs. The later steps
    /// only raise limits and OR in flags over the seed, except for the values that
    /// FillFeaturesFromVcsTariff assigns outright.
    /// </summary>
    private async Task<CombinedTariffFeatures> MakeTariffFeaturesAsync(UserDomain domain, BillingSubscriptionsBatch actualSubscriptions)
    {
        var features = new CombinedTariffFeatures();

        // A domain whose tariff is no longer valid starts from an empty accumulator. Its current
        // settings are then discarded and replaced by what the subscriptions and the fallback
        // tariff grant.
        if (domain.IsTariffValid)
            FillFeaturesFromDomain(features, domain);

        // IsTariffValid is passed on because it decides both the free fallback and whether a trial
        // tariff is merged.
        await MakeVcsFeatures(actualSubscriptions, features, domain.IsTariffValid);
        await MakeStreamFeatures(actualSubscriptions, features);

        return features;
    }

    /// <summary>
    /// Merges the tariff of the parent VCS subscription. Example: no VCS subscription and an
    /// invalid tariff loads the "free" tariff and merges it. A trial tariff with a valid domain
    /// tariff is not merged, and the seeded domain values stand.
    /// </summary>
    private async Task MakeVcsFeatures(BillingSubscriptionsBatch subscriptions, CombinedTariffFeatures features, bool isTariffValid)
    {
        var vcsSubscription = subscriptions.FindParentVcsSubscription();
        var vcsTariff = vcsSubscription != null
            ? await _tariffsService.GetTariffById(vcsSubscription.TariffId)
            : null;
        
        // The free tariff is used only when there is no VCS tariff and the domain tariff is
        // invalid. With a valid tariff and no subscription, nothing is merged.
        if (vcsTariff == null && !isTariffValid)
        {
            // Looked up by named id as of the current UTC time.
            vcsTariff = await _tariffsService.GetTariffByNamedId("free", DateTime.UtcNow);
        }

        // The trial check uses TariffName.IsTrial on the tariff's named id. A valid-tariff domain
        // on trial keeps its seeded values rather than having them widened by the trial tariff.
        if (vcsTariff != null && !(TariffName.IsTrial(vcsTariff.NamedId) && isTariffValid))
        {
            FillFeaturesFromVcsTariff(features, vcsTariff, subscriptions);
        }
    }

    /// <summary>
    /// Each stream subscription's tariff is merged in turn. Because merges only raise limits and OR
    /// in flags, the order of subscriptions does not change the result.
    /// </summary>
    private async Task MakeStreamFeatures(BillingSubscriptionsBatch subscriptions, CombinedTariffFeatures features)
    {
        // With no stream subscriptions the loop does nothing, and the webinar and broadcast fields
        // keep their seeded or default values.
        var streamSubscriptions = subscriptions.FindStreamSubscriptions();
        foreach (var streamSubscription in streamSubscriptions)
        {
            // Each subscription costs one awaited lookup, done sequentially.
            var streamTariff = await _tariffsService.GetTariffById(streamSubscription.TariffId);
            FillFeaturesFromStreamTariff(features, streamTariff, subscriptions);
        }
    }

    /// <summary>
    /// Merges one VCS tariff into the accumulator. Statement order matters: conference count and
    /// all-users count are computed before the recording thread count and whiteboard count, which
    /// read them. Boolean features are OR-ed, so a feature granted by the seed stays granted.
    /// </summary>
    private static void FillFeaturesFromVcsTariff(
        CombinedTariffFeatures features,
        Tariff tariff,
        BillingSubscriptionsBatch subscriptions)
    {
        // Merging a VCS tariff always grants conferencing, whatever the seed said.
        features.IncludeConferencing = true;
        // GetIntMaxValue returns null when either side is null. For example, a seeded 50 with a
        // tariff value of 100 gives 100, but a seeded null gives null.
        features.MaxConferenceUsersCount = GetIntMaxValue(features.MaxConferenceUsersCount, tariff.Features.MaxConferenceUsersCount);
        // Dispatches on the tariff's named id; see GetMaxConferencesCount for the per-tariff
        // rules.
        features.MaxConferencesCount = GetMaxConferencesCount(tariff, features, subscriptions);

        // Assigned outright, so for tariffs other than corporate this becomes null even if the
        // seed had a value.
        features.MaxAllConferencesUsersCount = GetMaxAllConferencesUsersCount(tariff, features, subscriptions);

        // Each |= keeps a flag already on from the seed or an earlier tariff and adds what this
        // tariff grants.
        features.IncludeCalls |= tariff.Features.IncludeCalls;
        features.IncludeDomainBranding |= tariff.Features.IncludeDomainBranding;
        features.IncludeMultiScreenSharing |= tariff.Features.IncludeMultiScreenSharing;
        features.IncludeSessionHalls |= tariff.Features.IncludeSessionHalls;
        features.IncludeAnonymousDisabling |= tariff.Features.IncludeAnonymousDisabling;
        features.IncludePolls |= tariff.Features.IncludePolls;
        features.IncludeExternalStreaming |= tariff.Features.IncludeExternalStreaming;
        features.Include4KConferencing |= tariff.Features.Include4KConferencing;
        features.Include4KScreenSharing |= tariff.Features.Include4KScreenSharing;
        features.IncludeRemoteControl |= tariff.Features.IncludeRemoteControl;

        // Assigned rather than OR-ed, so a prof tariff with no rooms turns recording off even if
        // the domain seed had it on.
        features.IncludeRecording = GetIncludeRecording(tariff, subscriptions);
        // Must follow the conference-count lines above because it reads MaxConferencesCount or
        // MaxAllConferencesUsersCount from the accumulator.
        features.MaxRecordingThreadCount = GetMaxRecordingThreadCount(tariff, features);
        
        // Depends on the tariff name and, for prof, on the number of rooms in the subscriptions.
        features.MaxRecordingsSize = GetMaxRecordingsSize(tariff, features, subscriptions);
        features.MaxRecordingDurationMinutes = Math.Max(features.MaxRecordingDurationMinutes, tariff.Features.MaxRecordingDurationMinutes);
        features.IncludeAutoMeetingRecording |= tariff.Features.IncludeAutoMeetingRecording;
        features.IncludeCloudRecording |= tariff.Features.IncludeCloudRecording;
        features.LocalRecordingMaxDurationMinutes = GetIntMaxValue(features.LocalRecordingMaxDurationMinutes, tariff.Features.LocalRecordingMaxDurationMinutes);

        // Kiosk is on if it was already on, if the subscriptions carry the kiosk option, or if
        // they include at least one kiosk. Example: 0 kiosks but HasIncludeKiosk true gives
        // IncludeKiosk true with MaxKioskCount left at its previous value.
        features.IncludeKiosk = features.IncludeKiosk || subscriptions.HasIncludeKiosk() || subscriptions.GetKiosksCount() > 0;
        features.MaxKioskCount = Math.Max(features.MaxKioskCount, subscriptions.GetKiosksCount());

        features.IncludeSip |= tariff.Features.IncludeSip;
        // Incoming SIP calls are turned on from the tariff's IncludeSip flag.
        features.IncludeSipIncomingCalls |= tariff.Features.IncludeSip;
        features.IncludeSimultaneousTranslation |= tariff.Features.IncludeSimultaneousTranslation;
        features.IncludeCalendar |= tariff.Features.IncludeCalendar;
        // Unlike GetIntMaxValue, a null on one side here is treated as 0 rather than forcing null.
        features.MaxAdditionalCalendarServices = GetMaxAdditionalCalendarServices(features, tariff);
        
        features.IncludeExternalCalendars |= tariff.Features.IncludeExternalCalendars;
        features.IncludeTranscribing |= tariff.Features.IncludeTranscribing;
        features.IncludeSummarization |= tariff.Features.IncludeSummarization;
        features.IncludeApplications |= tariff.Features.IncludeApplications;
        features.IncludeChat |= tariff.Features.IncludeChat;
        features.IncludeDomainReport |= tariff.Features.IncludeDomainReport;
        features.IncludeChangeDomainName |= tariff.Features.IncludeChangeDomainName;
        features.IncludePersonalCustomVirtualBackgrounds |= tariff.Features.IncludePersonalCustomVirtualBackgrounds;
        features.IncludeTimer |= tariff.Features.IncludeTimer;


        // The whiteboard allowance is derived from conference limits already computed above. For
        // corporate it is all-conference users times WhiteboardsPerAllConferencesUsersMultiplier.
        // For trial it is fixed at 1. Otherwise it is conferences count times
        // WhiteboardsPerConferenceMultiplier. Nulls are read as 0.
        double multiplier;
        if (tariff.HasNamedId("corporate"))
            multiplier = features.MaxAllConferencesUsersCount.GetValueOrDefault() * tariff.Features.WhiteboardsPerAllConferencesUsersMultiplier.GetValueOrDefault();
        else if (tariff.HasNamedId("trial"))
            multiplier = 1;
        else
            multiplier = features.MaxConferencesCount.GetValueOrDefault() * tariff.Features.WhiteboardsPerConferenceMultiplier.GetValueOrDefault();
        
        // Rounds half away from zero, so 25 users × 0.1 = 2.5 gives 3 whiteboards. The result
        // never drops below the value already accumulated.
        features.MaxWhiteboardsCount = Math.Max((int)Math.Round(multiplier, MidpointRounding.AwayFromZero), features.MaxWhiteboardsCount);

        features.IncludeFederations |= tariff.Features.IncludeFederations;
        features.IncludeFederationsCreate |= tariff.Features.IncludeFederationsCreate;
        features.IncludePresentations |= tariff.Features.IncludePresentations;
        // The argument order is swapped compared with other calls, but the result is the same. It
        // is null if either the tariff or the accumulator holds null.
        features.PresentationsStorageSizeMb = GetIntMaxValue(tariff.Features.PresentationsStorageSizeMb, features.PresentationsStorageSizeMb);
    }

    /// <summary>
    /// Merges one stream tariff: webinar and broadcast limits, flags and presentation storage.
    /// Count limits take the largest of the accumulator, the tariff and the purchased subscription
    /// quantity, with null read as 0.
    /// </summary>
    private static void FillFeaturesFromStreamTariff(CombinedTariffFeatures features, Tariff tariff, BillingSubscriptionsBatch subscriptions)
    {
        features.IncludeDomainReport |= tariff.Features.IncludeDomainReport;
        features.IncludeChangeDomainName |= tariff.Features.IncludeChangeDomainName;
        // The summary flags combine the webinar and broadcast variants. For example, a tariff that
        // enables broadcasts only under its webinar event type still sets EnabledBroadcasts.
        features.EnabledWebinars |= tariff.Features.WebinarFeatureEnabledWebinars || tariff.Features.BroadcastFeatureEnabledWebinars;
        features.EnabledBroadcasts |= tariff.Features.WebinarFeatureEnabledBroadcasts || tariff.Features.BroadcastFeatureEnabledBroadcasts;
        features.EnabledRtmpBroadcasts |= tariff.Features.WebinarFeatureEnabledRtmpBroadcasts || tariff.Features.BroadcastFeatureEnabledRtmpBroadcasts;

        features.IncludeWebinar |= tariff.Features.IncludeWebinar;
        // Example: accumulated 2, tariff 5, purchased events 8 gives 8. The subscriptions can
        // raise the limit above the tariff's.
        features.WebinarMaxStreamsCount = GetStreamMaxValue(features.WebinarMaxStreamsCount, tariff.Features.WebinarMaxStreamsCount, subscriptions.GetWebinarEventsCount());
        features.WebinarMaxSpeakersCount = GetStreamMaxValue(features.WebinarMaxSpeakersCount, tariff.Features.WebinarMaxSpeakersCount, subscriptions.GetWebinarSpeakersCount());
        features.WebinarMaxViewersPerStream = GetStreamMaxValue(features.WebinarMaxViewersPerStream, tariff.Features.WebinarMaxViewersPerStream, subscriptions.GetWebinarViewersCount());
        features.WebinarEnabledApi |= tariff.Features.WebinarEnabledApi;
        features.WebinarEnabledLandings |= tariff.Features.WebinarEnabledLandings;
        features.WebinarEnabledColdEmails |= tariff.Features.WebinarEnabledColdEmails;
        features.WebinarMaxColdEmailsPerTariff = GetStreamMaxValue(features.WebinarMaxColdEmailsPerTariff, tariff.Features.WebinarMaxColdEmailsPerTariff, subscriptions.GetWebinarEmailsCount());
        // The additional cold-email count comes from the subscriptions alone; the tariff is not
        // read.
        features.WebinarAdditionalColdEmailsPerTariff = Math.Max(features.WebinarAdditionalColdEmailsPerTariff, subscriptions.GetWebinarAdditionalEmailsCount());
        features.WebinarEnabledPostMailing |= tariff.Features.WebinarEnabledPostMailing;
        features.WebinarFeatureEnabledWebinars |= tariff.Features.WebinarFeatureEnabledWebinars;
        features.WebinarFeatureEnabledBroadcasts |= tariff.Features.WebinarFeatureEnabledBroadcasts;
        features.WebinarFeatureEnabledRtmpBroadcasts |= tariff.Features.WebinarFeatureEnabledRtmpBroadcasts;
        features.WebinarIncludePresentations |= tariff.Features.WebinarIncludePresentations;
        // Uses null-propagating max, unlike the count limits. If either side is null, the result
        // is null.
        features.WebinarPresentationsStorageSizeMb = GetIntMaxValue(tariff.Features.WebinarPresentationsStorageSizeMb, features.WebinarPresentationsStorageSizeMb);

        features.IncludeBroadcast |= tariff.Features.IncludeBroadcast;
        features.BroadcastMaxStreamsCount = GetStreamMaxValue(features.BroadcastMaxStreamsCount, tariff.Features.BroadcastMaxStreamsCount, subscriptions.GetBroadcastEventsCount());
        features.BroadcastMaxSpeakersCount = GetStreamMaxValue(features.BroadcastMaxSpeakersCount, tariff.Features.BroadcastMaxSpeakersCount, subscriptions.GetBroadcastSpeakersCount());
        features.BroadcastMaxViewersPerStream = GetStreamMaxValue(features.BroadcastMaxViewersPerStream, tariff.Features.BroadcastMaxViewersPerStream, subscriptions.GetBroadcastViewersCount());
        features.BroadcastEnabledApi |= tariff.Features.BroadcastEnabledApi;
        features.BroadcastEnabledLandings |= tariff.Features.BroadcastEnabledLandings;
        features.BroadcastEnabledColdEmails |= tariff.Features.BroadcastEnabledColdEmails;
        features.BroadcastMaxColdEmailsPerTariff = GetStreamMaxValue(features.BroadcastMaxColdEmailsPerTariff, tariff.Features.BroadcastMaxColdEmailsPerTariff, subscriptions.GetBroadcastEmailsCount());
        features.BroadcastAdditionalColdEmailsPerTariff = Math.Max(features.BroadcastAdditionalColdEmailsPerTariff, subscriptions.GetBroadcastAdditionalEmailsCount());
        features.BroadcastEnabledPostMailing |= tariff.Features.BroadcastEnabledPostMailing;
        features.BroadcastFeatureEnabledWebinars |= tariff.Features.BroadcastFeatureEnabledWebinars;
        features.BroadcastFeatureEnabledBroadcasts |= tariff.Features.BroadcastFeatureEnabledBroadcasts;
        features.BroadcastFeatureEnabledRtmpBroadcasts |= tariff.Features.BroadcastFeatureEnabledRtmpBroadcasts;
        features.BroadcastIncludePresentations |= tariff.Features.BroadcastIncludePresentations;
        features.BroadcastPresentationsStorageSizeMb = GetIntMaxValue(tariff.Features.BroadcastPresentationsStorageSizeMb, features.BroadcastPresentationsStorageSizeMb);
    }

    /// <summary>
    /// Copies the domain's current settings into a fresh accumulator so that tariffs can only
    /// extend them. Sections read with ?. default to false or 0 when absent. Calendars, Whiteboard,
    /// Federations, Presentations, Stream, Chat, Messenger and Timer are dereferenced directly, so
    /// this path needs them to be non-null.
    /// </summary>
    private static void FillFeaturesFromDomain(CombinedTariffFeatures features, UserDomain domain)
    {
        // Absent conferencing counts as not included. The nullable limits below become null in
        // that case, which then makes GetIntMaxValue merges return null.
        features.IncludeConferencing = domain.Features.Conferencing?.Available ?? false;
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
        // Non-nullable accumulator fields fall back to 0 when the recording section is missing.
        features.MaxRecordingDurationMinutes = domain.Features.Recording?.MaxDurationMinutes ?? 0;
        features.IncludeAutoMeetingRecording = domain.Features.Recording?.EnableAutoMeetingRecording ?? false;
        features.IncludeCloudRecording = domain.Features.Recording?.EnableCloudRecording ?? false;
        features.LocalRecordingMaxDurationMinutes = domain.Features.Recording?.LocalRecordingMaxDurationMinutes ?? 0;
        
        features.IncludeKiosk = domain.Features.Kiosk?.Available ?? false;
        features.MaxKioskCount = domain.Features.Kiosk?.MaxKioskCount ?? 0;

        features.IncludeSip = domain.Features.Sip?.Available ?? false;
        features.IncludeSipIncomingCalls = domain.Features.Sip?.EnableIncomingCalls ?? false;

        features.IncludeSimultaneousTranslation = domain.Features.SimultaneousTranslation?.Available ?? false;
        
        // The calendar section is read without a null check.
        features.IncludeCalendar = domain.Features.Calendars.Available;
        features.MaxAdditionalCalendarServices = domain.Features.Calendars.MaxAdditionalCalendarServices;
        features.IncludeExternalCalendars = domain.Features.Calendars.EnableExternalCalendars;
        
        features.MaxWhiteboardsCount = domain.Features.Whiteboard.MaxWhiteboardsCount;
        
        features.IncludeFederations = domain.Features.Federations.Available;
        // Only the Full access level counts as permission to create federations.
        // ApplyTariffFeatures maps the flag back to Full or AcceptOnly.
        features.IncludeFederationsCreate = domain.Features.Federations.AccessLevel == FederationsAccessLevel.Full;
        
        features.IncludePresentations = domain.Features.Presentations.Available;
        // Storage only counts while presentations are active. Otherwise the seed is 0 even if a
        // size is stored.
        features.PresentationsStorageSizeMb = domain.Features.Presentations.IsActive ? domain.Features.Presentations.StorageSizeMb : 0;


        //Streams
        features.IncludeStreams = domain.Features.Stream.Available;
        // These legacy stream fields, together with IncludeStreams just above, are copied only
        // from the domain. No tariff merge touches them, so they pass straight through to
        // ApplyTariffFeatures.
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

        //Webinar
        if (domain.Features.Stream.Webinar?.Available == true && domain.Features.Stream.Webinar?.EndTariffDate.Date >= DateTime.UtcNow.Date)
            features.IncludeWebinar = true;

        // The webinar limits are seeded only when the webinar is available and its tariff end
        // date, compared by UTC calendar day, is today or later. An expired or missing webinar
        // leaves them at 0 and false.
        if (features.IncludeWebinar)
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
            features.WebinarPresentationsStorageSizeMb = domain.Features.Stream.Webinar?.Presentations.StorageSizeMb;
        }

        //Broadcast
        if (domain.Features.Stream.Broadcast?.Available == true && domain.Features.Stream.Broadcast?.EndTariffDate.Date >= DateTime.UtcNow.Date)
            features.IncludeBroadcast = true;

        // Same rule as the webinar block: the broadcast must be available and not past its end
        // date by UTC day.
        if (features.IncludeBroadcast)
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

        // IncludeMessenger is set only here, so it survives enrichment only when the domain tariff
        // is valid and the seed runs.
        features.IncludeTranscribing = domain.Features.Transcribing.Available;
        features.IncludeSummarization = domain.Features.Transcribing?.Summarization?.Available ?? false;

        features.IncludeApplications = domain.Features.Applications?.Available ?? false;
        features.IncludeChat = domain.Features.Chat.Available;
        features.IncludeDomainReport = domain.Features.DomainReport?.Available ?? false;
        features.IncludeChangeDomainName = domain.Features.ChangeDomainName?.Available ?? false;
        features.IncludePersonalCustomVirtualBackgrounds = domain.Features.PersonalCustomVirtualBackgrounds?.Available ?? false;
        features.IncludeMessenger = domain.Features.Messenger.Available;
        features.IncludeTimer = domain.Features.Timer.Available;
    }

    /// <summary>
    /// Returns null only when both limits are null. Otherwise null counts as 0, so (null, 3) gives
    /// 3 and (2, 3) gives 3.
    /// </summary>
    private static int? GetMaxAdditionalCalendarServices(CombinedTariffFeatures features, Tariff tariff)
    {
        if (features.MaxAdditionalCalendarServices == null && tariff.Features.MaxAdditionalCalendarServices == null)
            return null;

        var featureLimit = features.MaxAdditionalCalendarServices ?? 0;
        var tariffLimit = tariff.Features.MaxAdditionalCalendarServices ?? 0;
                
        return Math.Max(featureLimit, tariffLimit);
    }

    /// <summary>
    /// The recording storage limit depends on the tariff name. Any tariff other than free or prof
    /// yields null.
    /// </summary>
    private static int? GetMaxRecordingsSize(Tariff tariff, CombinedTariffFeatures features, BillingSubscriptionsBatch subscriptions)
    {
        // For free this keeps the accumulated value, raised to at least 0. A null accumulated
        // value stays null.
        if (tariff.HasNamedId("free"))
            return GetIntMaxValue(features.MaxRecordingsSize, 0);
        // For prof the size limit is raised to the number of rooms purchased. Example: accumulated
        // 0 with 3 rooms gives 3.
        if (tariff.HasNamedId("prof"))
            return GetIntMaxValue(features.MaxRecordingsSize, subscriptions.GetRoomsCount());
        return null;        
    }
    
    /// <summary>
    /// Recording is granted by every tariff except prof without rooms.
    /// </summary>
    private static bool GetIncludeRecording(Tariff tariff, BillingSubscriptionsBatch subscriptions)
    {
        if (tariff.HasNamedId("free"))
            return true;
            
        // A prof tariff grants recording only if at least one room is purchased.
        if (tariff.HasNamedId("prof"))
            return subscriptions.GetRoomsCount() > 0;

        return true;
    }
    
    /// <summary>
    /// Only corporate tariffs set an all-conferences user cap. Free and every other tariff return
    /// null.
    /// </summary>
    private static int? GetMaxAllConferencesUsersCount(Tariff tariff, CombinedTariffFeatures features, BillingSubscriptionsBatch subscriptions)
    {
        if (tariff.HasNamedId("free"))
            return null;
        // The accumulated cap (null read as 0) is compared with the number of users purchased.
        // Example: 0 and 40 users gives 40.
        if (tariff.HasNamedId("corporate"))
            return GetIntMaxValue(features.MaxAllConferencesUsersCount.GetValueOrDefault(), subscriptions.GetUsersCount());

        return null;
    }

    /// <summary>
    /// For free and trial the cap comes from the tariff. Other tariffs, except corporate, use the
    /// rooms purchased. Corporate returns null.
    /// </summary>
    private static int? GetMaxConferencesCount(Tariff tariff, CombinedTariffFeatures features, BillingSubscriptionsBatch subscriptions)
    {
        // Null-propagating, so a null tariff cap gives null.
        if (tariff.HasNamedId("free") || tariff.HasNamedId("trial"))
            return GetIntMaxValue(features.MaxConferencesCount, tariff.Features.MaxConferencesCount);
        // The accumulated count (null read as 0) is compared with the rooms purchased. Example: 1
        // and 5 rooms gives 5.
        if (!tariff.HasNamedId("corporate"))
            return GetIntMaxValue(features.MaxConferencesCount.GetValueOrDefault(), subscriptions.GetRoomsCount());
        // Corporate tariffs have no per-conference count cap; their limit lives in
        // MaxAllConferencesUsersCount instead.
        return null;
    }

    /// <summary>
    /// Must run after the conference limits are set, because it reads them from the accumulator.
    /// </summary>
    private static int? GetMaxRecordingThreadCount(Tariff tariff, CombinedTariffFeatures features)
    {
        if (!tariff.HasNamedId("corporate"))
            return GetIntMaxValue(features.MaxRecordingThreadCount, features.MaxConferencesCount);
        // For corporate, one recording thread is allowed per ten users, using integer division.
        // Example: 95 users gives 9. A null user cap makes the result null.
        return GetIntMaxValue(features.MaxRecordingThreadCount, features.MaxAllConferencesUsersCount / 10);
    }

    /// <summary>
    /// Writes the accumulator into a DomainFeatures object. Sections reached with ?. are skipped
    /// when missing. Conferencing and Stream are guarded by if-blocks. Whiteboard, Calendars,
    /// Federations, Presentations, Transcribing, Chat, Messenger and Timer are written directly and
    /// must exist.
    /// </summary>
    private static void ApplyTariffFeatures(CombinedTariffFeatures features, DomainFeatures domainFeatures)
    {
        // A domain without a conferencing section gets none created; conferencing values are
        // dropped.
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
            var cv = domainFeatures.Conferencing;
            // ExternalStreaming is created when missing so that its availability can always be set
            // below.
            cv.ExternalStreaming ??= new FeatureSettings();
            domainFeatures.Conferencing.ExternalStreaming.SetAvailable(features.IncludeExternalStreaming);
            domainFeatures.Conferencing.Enable4K = features.Include4KConferencing;
            domainFeatures.Conferencing.Enable4KScreenSharing = features.Include4KScreenSharing;
            domainFeatures.Conferencing.EnableRemoteControl = features.IncludeRemoteControl;
        }

        // Each recording setter is skipped when the domain has no recording section.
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

        domainFeatures.SimultaneousTranslation?.SetAvailable(features.IncludeSimultaneousTranslation);

        // The whiteboard count is assigned outright, so a 0 from the accumulator clears any
        // previous allowance.
        domainFeatures.Whiteboard.MaxWhiteboardsCount = features.MaxWhiteboardsCount;

        domainFeatures.Calendars.SetAvailable(features.IncludeCalendar);
        domainFeatures.Calendars.SetMaxAdditionalCalendarServices(features.MaxAdditionalCalendarServices);
        domainFeatures.Calendars.SetEnableExternalCalendars(features.IncludeExternalCalendars);

        domainFeatures.Federations.SetAvailable(features.IncludeFederations);
        // Without the create flag, federations drop back to AcceptOnly.
        domainFeatures.Federations.AccessLevel = features.IncludeFederationsCreate ? FederationsAccessLevel.Full : FederationsAccessLevel.AcceptOnly;

        domainFeatures.Presentations.SetAvailable(features.IncludePresentations);
        domainFeatures.Presentations.StorageSizeMb = features.PresentationsStorageSizeMb;

        // When external calendars are not included, any stored calendar integration is replaced
        // with a freshly created default.
        if (!features.IncludeExternalCalendars)
            domainFeatures.Calendars.SetIntegrationSettings(TalkCalendarIntegrationSettings.Create());

        // The legacy stream fields are written first. Webinar and broadcast then override
        // availability below.
        if (domainFeatures.Stream != null)
        {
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

            //Webinar
            if (features.IncludeWebinar || features.IncludeBroadcast)
            {
                // Either an active webinar or an active broadcast makes the stream section
                // available and turns on auto mode, regardless of the legacy IncludeStreams value.
                domainFeatures.Stream.SetAvailable(true);
                domainFeatures.Stream.AutoModeEnabled = true;
            }

            if (features.IncludeWebinar)
            {
                // An existing webinar object is updated in place, keeping any fields not assigned
                // here. A new one is created only if none exists.
                domainFeatures.Stream.Webinar ??= new WebinarFeatureSettings();
                domainFeatures.Stream.Webinar.Activate();
                domainFeatures.Stream.Webinar.MaxStreamsCount = features.WebinarMaxStreamsCount;
                domainFeatures.Stream.Webinar.MaxSpeakersCount = features.WebinarMaxSpeakersCount;
                domainFeatures.Stream.Webinar.MaxViewersPerStream = features.WebinarMaxViewersPerStream;
                domainFeatures.Stream.Webinar.EnabledApi = features.WebinarEnabledApi;
                domainFeatures.Stream.Webinar.EnabledLandings = features.WebinarEnabledLandings;
                domainFeatures.Stream.Webinar.EnabledColdEmails = features.WebinarEnabledColdEmails;
                domainFeatures.Stream.Webinar.MaxColdEmailsPerTariff = features.WebinarMaxColdEmailsPerTariff;
                domainFeatures.Stream.Webinar.AdditionalColdEmailsPerTariff = features.WebinarAdditionalColdEmailsPerTariff;
                domainFeatures.Stream.Webinar.EventType = new EventType
                {
                    EnabledWebinars = features.WebinarFeatureEnabledWebinars,
                    EnabledBroadcasts = features.WebinarFeatureEnabledBroadcasts,
                    EnabledRtmpBroadcasts = features.WebinarFeatureEnabledRtmpBroadcasts
                };
                domainFeatures.Stream.Webinar.EnabledPostMailing = features.WebinarEnabledPostMailing;
                domainFeatures.Stream.Webinar.Presentations.SetAvailable(features.WebinarIncludePresentations);
                domainFeatures.Stream.Webinar.Presentations.StorageSizeMb = features.WebinarPresentationsStorageSizeMb;
            }
            else
            {
                // Without an included webinar, the settings are replaced by a default object. That
                // discards previous limits and dates, which ApplyStreamTariffsDates may then
                // refill.
                domainFeatures.Stream.Webinar = new WebinarFeatureSettings();
            }

            //Broadcast
            if (features.IncludeBroadcast)
            {
                domainFeatures.Stream.Broadcast ??= new BroadcastFeatureSettings();
                domainFeatures.Stream.Broadcast.Activate();
                domainFeatures.Stream.Broadcast.MaxStreamsCount = features.BroadcastMaxStreamsCount;
                domainFeatures.Stream.Broadcast.MaxSpeakersCount = features.BroadcastMaxSpeakersCount;
                domainFeatures.Stream.Broadcast.MaxViewersPerStream = features.BroadcastMaxViewersPerStream;
                domainFeatures.Stream.Broadcast.EnabledApi = features.BroadcastEnabledApi;
                domainFeatures.Stream.Broadcast.EnabledLandings = features.BroadcastEnabledLandings;
                domainFeatures.Stream.Broadcast.EnabledColdEmails = features.BroadcastEnabledColdEmails;
                domainFeatures.Stream.Broadcast.MaxColdEmailsPerTariff = features.BroadcastMaxColdEmailsPerTariff;
                domainFeatures.Stream.Broadcast.AdditionalColdEmailsPerTariff = features.BroadcastAdditionalColdEmailsPerTariff;
                domainFeatures.Stream.Broadcast.EventType = new EventType
                {
                    EnabledWebinars = features.BroadcastFeatureEnabledWebinars,
                    EnabledBroadcasts = features.BroadcastFeatureEnabledBroadcasts,
                    EnabledRtmpBroadcasts = features.BroadcastFeatureEnabledRtmpBroadcasts
                };
                domainFeatures.Stream.Broadcast.EnabledPostMailing = features.BroadcastEnabledPostMailing;
                domainFeatures.Stream.Broadcast.Presentations.SetAvailable(features.BroadcastIncludePresentations);
                domainFeatures.Stream.Broadcast.Presentations.StorageSizeMb = features.BroadcastPresentationsStorageSizeMb;
            }
            else
            {
                // Same as for the webinar: a broadcast that is not included is reset to a default
                // object.
                domainFeatures.Stream.Broadcast = new BroadcastFeatureSettings();
            }
        }
        
        domainFeatures.Transcribing.SetAvailable(features.IncludeTranscribing);
        // Summarization is assigned FeatureSettings.NotAvailable when missing, then its
        // availability is set from the accumulator.
        domainFeatures.Transcribing.Summarization ??= FeatureSettings.NotAvailable;
        domainFeatures.Transcribing.Summarization.SetAvailable(features.IncludeSummarization);

        domainFeatures.Applications?.SetAvailable(features.IncludeApplications);
        domainFeatures.Chat.SetAvailable(features.IncludeChat);
        domainFeatures.DomainReport?.SetAvailable(features.IncludeDomainReport);
        domainFeatures.ChangeDomainName?.SetAvailable(features.IncludeChangeDomainName);
        domainFeatures.PersonalCustomVirtualBackgrounds?.SetAvailable(features.IncludePersonalCustomVirtualBackgrounds);
        domainFeatures.Messenger.SetAvailable(features.IncludeMessenger);
        domainFeatures.Timer.SetAvailable(features.IncludeTimer);
    }

    /// <summary>
    /// The domain's previous end date is stored as the demo end date before being replaced. When
    /// the computed date is null, only the demo date changes.
    /// </summary>
    private static void ApplyTariffValidUntil(DateTime? tariffValidUntil, UserDomain domain)
    {
        // This must run before SetTariffValidUntil, or the demo date would receive the new value
        // instead of the old one.
        domain.SetDemoTariffValidUntil(domain.TariffValidUntil);
        if (tariffValidUntil != null)
        {
            domain.SetTariffValidUntil(tariffValidUntil.Value);
        }
    }

    /// <summary>
    /// Null on either side yields null. Example: (3, 7) gives 7, (3, null) gives null.
    /// </summary>
    private static int? GetIntMaxValue(int? value1, int? value2) => value1 != null && value2 != null
        ? Math.Max(value1.Value, value2.Value)
        : null;

    /// <summary>
    /// Null counts as 0 on every input, so the result is never null. Example: (null, 10, 4) gives
    /// 10.
    /// </summary>
    private static int GetStreamMaxValue(int? value1, int? value2, int? value3) => Math.Max(Math.Max(value1 ?? 0, value2 ?? 0), value3 ?? 0);

    /// <summary>
    /// Returns the later of two dates. When they are equal, the second is returned.
    /// </summary>
    private static DateTime GetMaxDate(DateTime dateTime1, DateTime dateTime2) => dateTime1 > dateTime2 ? dateTime1 : dateTime2;

    /// <summary>
    /// The new end date is the later of the stored TariffValidUntil and the latest end date among
    /// active parent VCS subscriptions. Whichever exists is used alone if the other is null.
    /// </summary>
    private static DateTime? MakeTariffValidUntil(UserDomain domain)
    {
        // Only top-level (ParentId null), active VCS subscriptions count. Child subscriptions and
        // other products do not extend the tariff date.
        var actualMaxVcsEndDate = domain.SubscriptionsCache?.Subscriptions?
            .Where(s => s.ParentId == null && s.State == BillingSubscriptionState.Active && s.BillingProduct == BillingProduct.VCS)
            .Max(s => s.EndDate);

        var tariffValidUntil = actualMaxVcsEndDate;
        if (domain.TariffValidUntil != null)
        {
            // Example: stored end in June, latest VCS end in March gives June. A stored end with
            // no VCS date keeps the stored end.
            tariffValidUntil = actualMaxVcsEndDate == null
                ? domain.TariffValidUntil
                : (domain.TariffValidUntil.Value > actualMaxVcsEndDate.Value 
                    ? domain.TariffValidUntil.Value
                    : actualMaxVcsEndDate.Value);
        }

        return tariffValidUntil;
    }

    /// <summary>
    /// Sets start and end tariff dates on the webinar and broadcast settings. It works from both
    /// the actual batch and the raw subscription list, and updates each product only when both
    /// dates are found.
    /// </summary>
    private async Task ApplyStreamTariffsDates(UserDomain domain, BillingSubscriptionsBatch actualBillingSubscriptions)
    {
        var subscriptions = domain.SubscriptionsCache?.Subscriptions;
        // After ApplyTariffFeatures, Webinar is set whenever Stream exists, so this effectively
        // checks for a stream section.
        if (domain.Features.Stream?.Webinar != null)
        {
            var webinarStartDate = await GetTariffStartDate(actualBillingSubscriptions, subscriptions, TalkProduct.Webinar);
            var webinarTariffEndDate = await GetTariffEndDate(subscriptions, TalkProduct.Webinar);

            // If either date is missing, the existing dates are left unchanged.
            if (webinarStartDate != null && webinarTariffEndDate != null)
            {
                domain.Features.Stream.Webinar.StartTariffDate = webinarStartDate.Value;
                // The end date only moves forward: the later of the subscription end and the date
                // already on the settings is kept.
                domain.Features.Stream.Webinar.EndTariffDate = GetMaxDate(webinarTariffEndDate.Value, domain.Features.Stream.Webinar.EndTariffDate);
            }
        }

        if (domain.Features.Stream?.Broadcast != null)
        {
            var broadcastStartDate = await GetTariffStartDate(actualBillingSubscriptions, subscriptions, TalkProduct.Broadcast);
            var broadcastEndDate = await GetTariffEndDate(subscriptions, TalkProduct.Broadcast);

            if (broadcastStartDate != null && broadcastEndDate != null)
            {
                domain.Features.Stream.Broadcast.StartTariffDate = broadcastStartDate.Value;
                domain.Features.Stream.Broadcast.EndTariffDate = GetMaxDate(broadcastEndDate.Value, domain.Features.Stream.Broadcast.EndTariffDate);
            }
        }
    }

    /// <summary>
    /// Looks for the earliest begin date: first among actual stream subscriptions of this product,
    /// then among actual generic Stream subscriptions, then among active top-level subscriptions of
    /// this product that begin after now.
    /// </summary>
    private async Task<DateTime?> GetTariffStartDate(BillingSubscriptionsBatch actualBillingSubscriptions, List<BillingSubscription> subscriptions, TalkProduct talkProduct)
    {
        // Uses the actual batch, so only current stream subscriptions are considered in this step.
        var firstActualStreamTariffDate = actualBillingSubscriptions.FindStreamSubscriptions()
            .Where(s => s.TalkProduct == talkProduct)
            .Min(s => s.BeginDate);

        if (firstActualStreamTariffDate == null)
        {
            // The generic Stream product is the fallback when no product-specific actual
            // subscription has a begin date.
            firstActualStreamTariffDate = actualBillingSubscriptions.FindStreamSubscriptions()
                .Where(s => s.TalkProduct == TalkProduct.Stream)
                .Min(s => s.BeginDate);
        }

        if (firstActualStreamTariffDate != null)
            return firstActualStreamTariffDate;

        // The future lookup uses the raw list and does not fall back to the generic Stream
        // product. A domain with only a future Stream subscription gets null here.
        var firstFutureStreamTariffDate = subscriptions?
            .Where(s => s.ParentId == null &&
                        s.TalkProduct == talkProduct &&
                        s.State == BillingSubscriptionState.Active &&
                        s.BeginDate > DateTime.UtcNow)
            .Min(s => s.BeginDate);

        return firstFutureStreamTariffDate;
    }

    /// <summary>
    /// Returns the latest end date among active top-level subscriptions of the product. It falls
    /// back to the generic Stream product when none is found.
    /// </summary>
    private async Task<DateTime?> GetTariffEndDate(List<BillingSubscription> subscriptions, TalkProduct talkProduct)
    {
        // Reads the raw list rather than the actual batch, so active subscriptions that have not
        // begun yet can also supply the end date.
        var tariffEndDate = subscriptions?
            .Where(s => s.ParentId == null &&
                        s.TalkProduct == talkProduct &&
                        s.State == BillingSubscriptionState.Active)
            .Max(s => s.EndDate);

        if (tariffEndDate == null)
        {
            // Used only when the product-specific query produced null, including when the
            // subscription list is absent.
            tariffEndDate = subscriptions?
                .Where(s => s.ParentId == null &&
                            s.TalkProduct == TalkProduct.Stream &&
                            s.State == BillingSubscriptionState.Active)
                .Max(s => s.EndDate);
        }

        return tariffEndDate;
    }

    /// <summary>
    /// The mutable accumulator shared by the fill and apply methods. Each enrichment call creates
    /// its own, so one call never sees another's values.
    /// </summary>
    private class CombinedTariffFeatures
    {
        // conferencing
        public int? MaxConferenceUsersCount { get; set; } = 0;
        /// <summary>
        /// These nullable limits start at 0, not null, so that null-propagating merges on a fresh
        /// accumulator yield numbers. A null only appears when the domain seed or a tariff supplies
        /// one.
        /// </summary>
        public int? MaxConferencesCount { get; set; } = 0;
        public int? MaxRecordingThreadCount { get; set; } = 0;
        public int? MaxAllConferencesUsersCount { get; set; } = 0;
        public bool IncludeConferencing { get; set; }
        public bool IncludeCalls { get; set; }
        public bool IncludeDomainBranding { get; set; }
        public bool IncludeMultiScreenSharing { get; set; }
        public bool IncludeSessionHalls { get; set; }
        public bool IncludeAnonymousDisabling { get; set; }
        public bool IncludePolls { get; set; }
        public bool IncludeExternalStreaming { get; set; }
        public bool Include4KConferencing { get; set; }
        public bool Include4KScreenSharing { get; set; }
        public bool IncludeRemoteControl { get; set; }
        
        // record
        public int? MaxRecordingsSize { get; set; } = 0;
        public bool IncludeRecording { get; set; }
        /// <summary>
        /// Non-nullable and merged with Math.Max, so it stays at 0 or more.
        /// </summary>
        public int MaxRecordingDurationMinutes { get; set; }
        public bool IncludeAutoMeetingRecording { get; set; }
        public bool IncludeCloudRecording { get; set; }
        public int? LocalRecordingMaxDurationMinutes { get; set; } = 0;
        
        // kiosk
        public bool IncludeKiosk { get; set; }
        public int MaxKioskCount { get; set; }
        
        // sip
        public bool IncludeSip { get; set; }
        public bool IncludeSipIncomingCalls { get; set; }
        
        // calendar
        public bool IncludeCalendar { get; set; }
        public int? MaxAdditionalCalendarServices { get; set; }
        public bool IncludeExternalCalendars { get; set; }

        public bool IncludeSimultaneousTranslation { get; set; }
        
        // whiteboard
        public int MaxWhiteboardsCount { get; set; }

        public bool IncludeFederations { get; set; }
        public bool IncludeFederationsCreate { get; set; }

        public bool IncludePresentations { get; set; }
        public int? PresentationsStorageSizeMb { get; set; } = 0;

        public bool IncludeTranscribing { get; set; }
        public bool IncludeSummarization { get; set; }
        
        public bool IncludeApplications { get; set; }

        public bool IncludeChat { get; set; }
        
        public bool IncludeDomainReport { get; set; }

        public bool IncludeChangeDomainName { get; set; }
        public bool IncludePersonalCustomVirtualBackgrounds { get; set; }

        public bool IncludeMessenger { get; set; }
        public bool IncludeTimer { get; set; }

        /// <summary>
        /// The obsolete stream fields are set only from the domain seed and copied back by
        /// ApplyTariffFeatures.
        /// </summary>
        [Obsolete]
        public bool IncludeStreams { get; set; }
        [Obsolete]
        public int MaxStreamsCount { get; set; }
        [Obsolete]
        public int MaxViewersPerStream { get; set; }
        [Obsolete]
        public ColdEmailsClientData StreamColdEmailsClientData { get; set; }
        [Obsolete]
        public bool StreamEnabledColdEmails { get; set; }
        [Obsolete]
        public int MaxColdEmailsPerTariff { get; set; }
        [Obsolete]
        public int AdditionalColdEmailsPerTariff { get; set; }
        [Obsolete]
        public DateTime StartTariffDate { get; set; }
        [Obsolete]
        public DateTime EndTariffDate { get; set; }
        [Obsolete]
        public bool StreamEnabledApi { get; set; }
        [Obsolete]
        public bool EnabledLandings { get; set; }
        [Obsolete]
        public bool EnabledPostMailing { get; set; }
        [Obsolete]
        public bool EnabledBroadcasts { get; set; }
        [Obsolete]
        public bool EnabledRtmpBroadcasts { get; set; }
        [Obsolete]
        public bool EnabledWebinars { get; set; }
        /// <summary>
        /// Set from the domain seed when the webinar is still active, or OR-ed in from any stream
        /// tariff. Either way it drives the Activate and reset logic in ApplyTariffFeatures.
        /// </summary>
        public bool IncludeWebinar { get; set; }
        public int WebinarMaxStreamsCount { get; set; }
        public int WebinarMaxSpeakersCount { get; set; }
        public int WebinarMaxViewersPerStream { get; set; }
        public bool WebinarEnabledApi { get; set; }
        public bool WebinarEnabledLandings { get; set; }
        public bool WebinarEnabledColdEmails { get; set; }
        public int WebinarMaxColdEmailsPerTariff { get; set; }
        public int WebinarAdditionalColdEmailsPerTariff { get; set; }
        public bool WebinarEnabledPostMailing { get; set; }
        public bool WebinarFeatureEnabledBroadcasts { get; set; }
        public bool WebinarFeatureEnabledRtmpBroadcasts { get; set; }
        public bool WebinarFeatureEnabledWebinars { get; set; }
        public bool WebinarIncludePresentations { get; set; }
        public int? WebinarPresentationsStorageSizeMb { get; set; } = 0;
        public bool IncludeBroadcast { get; set; }
        public int BroadcastMaxStreamsCount { get; set; }
        public int BroadcastMaxSpeakersCount { get; set; }
        public int BroadcastMaxViewersPerStream { get; set; }
        public bool BroadcastEnabledApi { get; set; }
        public bool BroadcastEnabledLandings { get; set; }
        public bool BroadcastEnabledColdEmails { get; set; }
        public int BroadcastMaxColdEmailsPerTariff { get; set; }
        public int BroadcastAdditionalColdEmailsPerTariff { get; set; }
        public bool BroadcastEnabledPostMailing { get; set; }
        public bool BroadcastFeatureEnabledBroadcasts { get; set; }
        public bool BroadcastFeatureEnabledRtmpBroadcasts { get; set; }
        public bool BroadcastFeatureEnabledWebinars { get; set; }
        public bool BroadcastIncludePresentations { get; set; }
        public int? BroadcastPresentationsStorageSizeMb { get; set; } = 0;
    }
}

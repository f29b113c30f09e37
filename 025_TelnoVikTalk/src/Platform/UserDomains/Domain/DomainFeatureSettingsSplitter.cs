/*
 * Turns one DomainFeatures object into two separate structures: a DomainFeatureLimits holding each
 * feature's Available flag and numeric caps, and a DomainFeatureOptions holding each feature's
 * Enabled flag and configuration values. Split runs the core limits builder and the options
 * builder on the same input and pairs the results. The Stream, Webinar and Broadcast limits are
 * built by three separate methods, each returning a DomainFeatureLimits with only that one member
 * set. Every method is static and reads only its argument, so calls can come in any order and be
 * repeated.
 */
using System.Collections.Generic;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

/// <summary>
/// Stateless mapper: each public method takes the same DomainFeatures input and builds new result
/// objects from it, with no fields shared between calls.
/// </summary>
public static class DomainFeatureSettingsSplitter
{
    /// <summary>
    /// Returns the tuple with limits first and options second. The limits come from
    /// GetVksDomainFeatureLimits, so they do not include the Stream, Webinar and Broadcast limits,
    /// which only the three Get...DomainFeatureLimits methods at the end fill. The options do carry
    /// Stream, Webinar and Broadcast.
    /// </summary>
    public static (DomainFeatureLimits, DomainFeatureOptions) Split(DomainFeatures domainFeatures)
    {
        var vksDomainFeatureLimits = GetVksDomainFeatureLimits(domainFeatures);
        var domainFeatureOptions = GetDomainFeatureOptions(domainFeatures);

        return (vksDomainFeatureLimits, domainFeatureOptions);
    }

    /// <summary>
    /// Builds the options half: mostly each feature's Enabled flag plus settings such as addresses,
    /// codecs, timeouts and credentials, passed positionally to the DomainFeatureOptions
    /// constructor. Because the arguments are positional, a new feature must go at the position the
    /// constructor expects, or values of the same type can land in the wrong slot without a compile
    /// error. Most sections are read without null checks and must be present. Only the Transcribing
    /// sub-sections, Topics.Suggestion and the Stream's Broadcast and Webinar are tested for null,
    /// each falling back to false or to a default object.
    /// </summary>
    public static DomainFeatureOptions GetDomainFeatureOptions(DomainFeatures domainFeatures)
    {
        // The merged cluster list is computed up front so that RoutingFeatureOptions below
        // receives either null or the combined array; see GetRoutingClusterIds.
        var routingClusterIds = GetRoutingClusterIds(domainFeatures);
        // Each argument maps one section of the input to its options type. The Transcribing
        // Protocol, Summarization and Diarization flags become true only when the sub-section
        // exists and is enabled, so a missing sub-section reads as off. Topics.Suggestion likewise
        // falls back to false. Conferencing external streaming is wrapped in a plain
        // FeatureOptions carrying only its Enabled flag. UserAttributes builds its own option
        // object through a method on the section rather than here.
        return new DomainFeatureOptions(
            // platform
            new ActivityMetricsFeatureOptions(domainFeatures.ActivityMetrics.Enabled),
            new AiAssistantFeatureOptions(domainFeatures.AiAssistant.Enabled),
            new ApplicationFeatureOptions(domainFeatures.Applications.Enabled, domainFeatures.Applications.RateLimit),
            // billing
            new BillingFeatureOptions(domainFeatures.Billing.Enabled, domainFeatures.Billing.DisableOnlineSale),
            // calendars
            new CalendarFeatureOptions(
                domainFeatures.Calendars.Enabled,
                domainFeatures.Calendars.IsEditable,
                domainFeatures.Calendars.ExternalCalendarLoadingTimeoutSeconds,
                domainFeatures.Calendars.IntegrationSettings,
                domainFeatures.Calendars.OutlookPluginCreateRooms
            ),
            // change_domain_name
            new ChangeDomainNameFeatureOptions(domainFeatures.ChangeDomainName.Enabled, domainFeatures.ChangeDomainName.MaxDomainAddresses),
            // chat
            new ChatFeatureOptions(domainFeatures.Chat.Enabled, domainFeatures.Chat.AllowAttachments),
            // cisco
            new CiscoJabberExternalMeetingFeatureOptions(domainFeatures.CiscoJabberExternalMeeting.Enabled),
            // conference history
            new ConferenceHistoryFeatureOptions(domainFeatures.ConferenceHistory.Enabled, domainFeatures.ConferenceHistory.CanShareOnlyWithParticipants),
            // conferencing
            new ConferencingFeatureOptions(
                domainFeatures.Conferencing.Enabled,
                domainFeatures.Conferencing.XmppDomain,
                domainFeatures.Conferencing.XmppPath,
                domainFeatures.Conferencing.XmppStreamPath,
                domainFeatures.Conferencing.PreferredVideoCodec,
                domainFeatures.Conferencing.UpscalePercent,
                domainFeatures.Conferencing.UseAssumedBwe,
                domainFeatures.Conferencing.MaxScreenShareBitrate,
                domainFeatures.Conferencing.MaxSipCameraBitrate,
                domainFeatures.Conferencing.PreferredSipVideoCodec,
                domainFeatures.Conferencing.ScreenSharePreferredCodec,
                domainFeatures.Conferencing.DisableStreamAdvertisement,
                domainFeatures.Conferencing.FeedbackWhenLeaving,
                domainFeatures.Conferencing.EnableAnonymousRoomAccessExpiresReminder,
                domainFeatures.Conferencing.UseKonturNoiseCancellation,
                new FeatureOptions(domainFeatures.Conferencing.ExternalStreaming.Enabled),
                domainFeatures.Conferencing.EnableCustomLogo,
                domainFeatures.Conferencing.EnableCreateConferencePermission,
                domainFeatures.Conferencing.EnableHidingKickInitiator,
                domainFeatures.Conferencing.RestrictFreeConferencesDuration
            ),
            // corp telephony
            new CorpTelephonyFeatureOptions(domainFeatures.CorpTelephony.Enabled, domainFeatures.CorpTelephony.EnableSetNumberFrom, domainFeatures.CorpTelephony.ConferenceOptions),
            // domain report
            new DomainReportFeatureOptions(domainFeatures.DomainReport.Enabled),
            // kiosk
            new KioskFeatureOptions(
                domainFeatures.Kiosk.Enabled,
                domainFeatures.Kiosk.SendActiveNotification,
                domainFeatures.Kiosk.SendInactiveNotification,
                domainFeatures.Kiosk.StatusNotificationUnits,
                domainFeatures.Kiosk.GroupsEnabled,
                domainFeatures.Kiosk.RedesignEnabled,
                domainFeatures.Kiosk.KeepKioskToken,
                domainFeatures.Kiosk.UseShortHeartbeatRate,
                domainFeatures.Kiosk.ReplaceLaunchUrlAvailable,
                domainFeatures.Kiosk.NewLaunchUrl,
                domainFeatures.Kiosk.VideoCaptureWithSoundAlways,
                domainFeatures.Kiosk.IncomingCallDisabled),
            // messenger
            new MessengerFeatureOptions(
                domainFeatures.Messenger.Enabled,
                domainFeatures.Messenger.SelectedProd,
                domainFeatures.Messenger.TariffName,
                domainFeatures.Messenger.HideTabForNonAdmins),
            // native mobile conferencing
            new NativeMobileConferencingFeatureOptions(domainFeatures.NativeMobileConferencing.Enabled, domainFeatures.NativeMobileConferencing.NoiseSuppressionEnabled),
            // native mobile chats
            new NativeMobileChatsFeatureOptions(domainFeatures.NativeMobileChats.Enabled),
            // notes
            new NotesFeatureOptions(domainFeatures.Notes.Enabled),
            // personal custom virtual backgrounds
            new PersonalCustomVirtualBackgroundsFeatureOptions(domainFeatures.PersonalCustomVirtualBackgrounds.Enabled),
            // private file storage
            new PrivateFileStorageFeatureOptions(
                domainFeatures.PrivateFileStorage.Enabled,
                domainFeatures.PrivateFileStorage.Host,
                domainFeatures.PrivateFileStorage.ApiKey,
                domainFeatures.PrivateFileStorage.EnableFallback
            ),
            // recording
            new RecordingsFeatureOptions(domainFeatures.Recording.Enabled, domainFeatures.Recording.Resolution),
            // routing
            new RoutingFeatureOptions(domainFeatures.Routing.Enabled, domainFeatures.Routing.IsPremium, domainFeatures.Routing.UseRegions, routingClusterIds),
            // service menu
            new ServiceMenuFeatureOptions(domainFeatures.ServiceMenu.Enabled),
            // simultaneous translation
            new SimultaneousTranslationFeatureOptions(domainFeatures.SimultaneousTranslation.Enabled, domainFeatures.SimultaneousTranslation.TranslatorMissingNotificationDisabled),
            // sip
            new SipFeatureOptions(
                domainFeatures.Sip.Enabled,
                domainFeatures.Sip.ServerAddress,
                domainFeatures.Sip.Domain,
                domainFeatures.Sip.Username,
                domainFeatures.Sip.Password,
                domainFeatures.Sip.AuthName,
                domainFeatures.Sip.Registrar,
                domainFeatures.Sip.SipOutboundProxy,
                domainFeatures.Sip.DisableTcp,
                domainFeatures.Sip.DisableSRTP,
                domainFeatures.Sip.OutgoingPort,
                domainFeatures.Sip.MobileNumberFormat,
                domainFeatures.Sip.DisableFrontNormalization,
                domainFeatures.Sip.EnableEarlyMedia
            ),
            // transcribing
            new TranscribingFeatureOptions(
                domainFeatures.Transcribing.Enabled,
                domainFeatures.Transcribing.Protocol?.Enabled == true,
                domainFeatures.Transcribing.Summarization?.Enabled == true,
                domainFeatures.Transcribing.Diarization?.Enabled == true
            ),
            // whiteboard
            new WhiteboardFeatureOptions(
                domainFeatures.Whiteboard.Enabled,
                domainFeatures.Whiteboard.AiFeaturesEnabled,
                domainFeatures.Whiteboard.DisableUndistributedLicensesNotification,
                domainFeatures.Whiteboard.DisableMainPageNavigation,
                domainFeatures.Whiteboard.DisableWhiteboardsRecommendation),
            // neural network virtual backgrounds
            new NeuralNetworkVirtualBackgroundsFeatureOptions(domainFeatures.NeuralNetworkVirtualBackgrounds.Enabled),
            domainFeatures.UserAttributes.CreateFeatureSetting(),
            // federations
            new FederationsFeatureOptions(domainFeatures.Federations.Enabled, domainFeatures.Federations.DisabledStatusChangeNotifications),
            new PresentationsFeatureOptions(domainFeatures.Presentations.Enabled),
            new TimerFeatureOptions(domainFeatures.Timer.Enabled),
            new DeepFakeDetectorFeatureOptions(domainFeatures.DeepFakeDetector.Enabled, domainFeatures.DeepFakeDetector.Notifications, domainFeatures.DeepFakeDetector.StorageType),
            new ClientsTelemetryFeatureOptions(domainFeatures.ClientsTelemetry.Enabled),
            new DlpFeatureOptions(domainFeatures.Dlp.Enabled, domainFeatures.Dlp.ObservedEvents, domainFeatures.Dlp.PublishUrl, domainFeatures.Dlp.DlpType, domainFeatures.Dlp.IgnoreTlsConnection, domainFeatures.Dlp.IgnoreCertValidation),
            new MediaExportersFeatureOptions(domainFeatures.MediaExporters.Enabled, domainFeatures.MediaExporters.ExportersId),
            new SurveysFeatureOptions(domainFeatures.Surveys.Enabled),
            new SoundpadFeatureOptions(domainFeatures.Soundpad.Enabled, domainFeatures.Soundpad.CustomSoundsCount, domainFeatures.Soundpad.SystemSoundsDisabled),
            new OnboardingFeatureOptions(domainFeatures.Onboarding.Enabled),
            new BeautificationFeatureOptions(domainFeatures.Beautification.Enabled),
            new AgendaFeatureOptions(domainFeatures.Agenda.Enabled),
            new StreamRecognitionFeatureOptions(
                domainFeatures.StreamRecognition.Enabled,
                domainFeatures.StreamRecognition.SubtitlesFeature.Enabled,
                domainFeatures.StreamRecognition.TranscriptFeature.Enabled),
            new MobilePushFeatureOptions(domainFeatures.MobilePush.Enabled, domainFeatures.MobilePush.SubscriptionLimit, domainFeatures.MobilePush.SendLimit),
            new TopicsFeatureOptions(domainFeatures.Topics.Enabled, domainFeatures.Topics.Suggestion?.Enabled ?? false),
            new WebhooksFeatureOptions(domainFeatures.Webhooks.Enabled),
            new GuestAccessFeatureOptions(domainFeatures.GuestAccess.Enabled),
            new ExternalUploadFilesFeatureOptions(domainFeatures.ExternalUploadFiles.Enabled),
            new CustomAiFeatureOptions(domainFeatures.CustomAi.Enabled),
            new GroupingFeatureOptions(domainFeatures.Grouping.Enabled),
            new PersonalDataPolicyFeatureOptions(domainFeatures.PersonalDataPolicy.Enabled))
        {
            // These three properties are set by the object initializer, after the constructor has
            // run, and Stream is built by the section's own CreateOptions. Broadcast and Webinar
            // are optional in the input: when absent, the CreateDefault result is used. When
            // present, their Presentations sub-section is read without a null check, so it must be
            // set. Each gets its own PresentationsFeatureOptions from its own Presentations flag,
            // separate from the top-level Presentations option passed to the constructor.
            Stream = domainFeatures.Stream.CreateOptions(),
            Broadcast = domainFeatures.Stream.Broadcast == null
                ? BroadcastFeatureOptions.CreateDefault()
                : new BroadcastFeatureOptions(
                    domainFeatures.Stream.Broadcast.Enabled,
                    domainFeatures.Stream.Broadcast.ColdEmailsClientData,
                    new PresentationsFeatureOptions(domainFeatures.Stream.Broadcast.Presentations.Enabled)),
            Webinar = domainFeatures.Stream.Webinar == null
                ? WebinarFeatureOptions.CreateDefault()
                : new WebinarFeatureOptions(
                    domainFeatures.Stream.Webinar.Enabled,
                    domainFeatures.Stream.Webinar.ColdEmailsClientData,
                    new PresentationsFeatureOptions(domainFeatures.Stream.Webinar.Presentations.Enabled)),
        };
    }

    /// <summary>
    /// Combines the two ways routing can name private clusters, a PrivateClustersIds array and a
    /// single PrivateClusterId, into one array, or returns null when neither holds anything.
    /// </summary>
    private static string[] GetRoutingClusterIds(DomainFeatures domainFeatures)
    {
        // A null or empty array counts as absent, and so does a null or empty single id. Null is
        // returned only when both are absent, and that null is what RoutingFeatureOptions receives
        // for a domain with no private clusters.
        if (domainFeatures.Routing.PrivateClustersIds is not {Length: > 0} && string.IsNullOrEmpty(domainFeatures.Routing.PrivateClusterId))
            return null;
        // Past the check above, at least one source is non-empty, so the returned array always has
        // at least one element.
        var ids = new List<string>();
        // Array entries come first, in their original order, and are not filtered, so null or
        // empty strings inside the array are kept.
        if (domainFeatures.Routing.PrivateClustersIds is {Length: > 0})
            ids.AddRange(domainFeatures.Routing.PrivateClustersIds);
        // The single id is appended last and duplicates are not removed. For example,
        // PrivateClustersIds [a, b] with PrivateClusterId a yields [a, b, a], while a null array
        // with PrivateClusterId c yields [c].
        if (!string.IsNullOrEmpty(domainFeatures.Routing.PrivateClusterId))
            ids.Add(domainFeatures.Routing.PrivateClusterId);
        // Converting to an array hands the caller a fixed-size result detached from the working
        // list.
        return ids.ToArray();
    }

    /// <summary>
    /// Builds the limits half for the core product: each feature's Available flag plus caps such as
    /// user, conference, kiosk, messenger and license counts, with several numeric caps wrapped
    /// through NumberLimit.FromNumber. Like the options builder, it passes arguments positionally,
    /// so their order must match the DomainFeatureLimits constructor. It fills none of the Stream,
    /// Webinar or Broadcast limits, which have their own methods below.
    /// </summary>
    public static DomainFeatureLimits GetVksDomainFeatureLimits(DomainFeatures domainFeatures)
    {
        // Null handling differs per value. Calendars.MaxAdditionalCalendarServices is turned from
        // null into 0 before FromNumber, while the other caps are passed as they are. In
        // Transcribing, a missing Summarization sub-section yields true, but a missing Protocol or
        // Diarization yields false, so summarization counts as available by default and the other
        // two do not. A missing Topics.Suggestion yields false. ServiceMenu, Whiteboard and
        // Conferencing limits are filled through object initializers, so any property not named
        // here keeps whatever its type sets by default.
        return new DomainFeatureLimits(
            // platform
            new AiAssistantFeatureLimit(domainFeatures.AiAssistant.Available),
            // billing
            new ServiceMenuFeatureLimit {Available = domainFeatures.ServiceMenu.Available},
            // calendars
            new CalendarsFeatureLimit(
                domainFeatures.Calendars.Available,
                domainFeatures.Calendars.EnableExternalCalendars,
                NumberLimit.FromNumber(domainFeatures.Calendars.MaxAdditionalCalendarServices ?? 0),
                domainFeatures.Calendars.DetectCustomExternalVcs,
                domainFeatures.Calendars.MaxCustomExternalVcsCount
            ),
            // kiosk
            new KioskFeatureLimit(domainFeatures.Kiosk.Available, domainFeatures.Kiosk.MaxKioskCount),
            // sip
            new SipFeatureLimit(domainFeatures.Sip.Available, domainFeatures.Sip.EnableIncomingCalls),
            // recording
            new RecordingFeatureLimit(
                domainFeatures.Recording.Available,
                domainFeatures.Recording.MaxDurationMinutes,
                NumberLimit.FromNumber(domainFeatures.Recording.MaxThreadCount),
                NumberLimit.FromNumber(domainFeatures.Recording.MaxRecordingsSize),
                domainFeatures.Recording.EnableCloudRecording,
                domainFeatures.Recording.EnableAutoMeetingRecording,
                NumberLimit.FromNumber(domainFeatures.Recording.LocalRecordingMaxDurationMinutes),
                domainFeatures.Recording.AudioTracksRecording
            ),
            // conferencing
            new ConferencingFeatureLimit
            {
                Available = domainFeatures.Conferencing.Available,
                MaxConferenceUsersCount = NumberLimit.FromNumber(domainFeatures.Conferencing.MaxConferenceUsersCount),
                MaxAllConferencesUsersCount = NumberLimit.FromNumber(domainFeatures.Conferencing.MaxAllConferencesUsersCount),
                MaxConferencesCount = NumberLimit.FromNumber(domainFeatures.Conferencing.MaxConferencesCount),
                EnableDomainBranding = domainFeatures.Conferencing.EnableDomainBranding,
                EnableCalls = domainFeatures.Conferencing.EnableCalls,
                EnableMultiScreenSharing = domainFeatures.Conferencing.EnableMultiScreenSharing,
                EnableSessionHalls = domainFeatures.Conferencing.EnableSessionHalls,
                EnableAnonymousDisabling = domainFeatures.Conferencing.EnableAnonymousDisabling,
                EnablePolls = domainFeatures.Conferencing.EnablePolls,
                ExternalStreamingAvailable = domainFeatures.Conferencing.ExternalStreaming.Available,
                Enable4K = domainFeatures.Conferencing.Enable4K,
                Enable4KScreenSharing = domainFeatures.Conferencing.Enable4KScreenSharing,
                EnableRemoteControl = domainFeatures.Conferencing.EnableRemoteControl,
                EnableP2P = domainFeatures.Conferencing.EnableP2P,
            },
            // routing
            new RoutingFeatureLimit(domainFeatures.Routing.Available),
            // transcribing
            new TranscribingFeatureLimit(
                domainFeatures.Transcribing.Available,
                domainFeatures.Transcribing.CanEdit,
                domainFeatures.Transcribing.Summarization?.Available ?? true,
                domainFeatures.Transcribing.Protocol?.Available == true,
                domainFeatures.Transcribing.Diarization?.Available == true
            ),
            // private conference
            new ApplicationsFeatureLimit(domainFeatures.Applications.Available),
            // private file storage
            new PrivateFileStorageFeatureLimit(domainFeatures.PrivateFileStorage.Available),
            // messenger
            new MessengerFeatureLimit(domainFeatures.Messenger.Available, domainFeatures.Messenger.MaxUsersCount, domainFeatures.Messenger.GuestAccess, domainFeatures.Messenger.GuestAccessLicenseCount),
            // billing online sale
            new BillingFeatureLimit(domainFeatures.Billing.Available),
            // simultaneous translations
            new SimultaneousTranslationFeatureLimit(domainFeatures.SimultaneousTranslation.Available),
            // whiteboard
            new WhiteboardFeatureLimit {Available = domainFeatures.Whiteboard.Available, LicenseCount = domainFeatures.Whiteboard.LicenseCount},
            // notes
            new NotesFeatureLimit(domainFeatures.Notes.Available),
            // corpTelephony
            new CorpTelephonyFeatureLimit(domainFeatures.CorpTelephony.Available),
            // change domain name
            new ChangeDomainNameFeatureLimit(domainFeatures.ChangeDomainName.Available),
            // domain report
            new DomainReportFeatureLimit(domainFeatures.DomainReport.Available),
            // personal custom virtual backgrounds
            new PersonalCustomVirtualBackgroundsFeatureLimit(domainFeatures.PersonalCustomVirtualBackgrounds.Available),
            // native mobile conferencing
            new NativeMobileConferencingFeatureLimit(domainFeatures.NativeMobileConferencing.Available),
            // native mobile chats
            new NativeMobileChatsFeatureLimit(domainFeatures.NativeMobileChats.Available),
            // chat
            new ChatFeatureLimit(domainFeatures.Chat.Available),
            // activity metrics
            new ActivityMetricsFeatureLimit(domainFeatures.ActivityMetrics.Available),
            // neural network virtual backgrounds
            new NeuralNetworkVirtualBackgroundsFeatureLimit(domainFeatures.NeuralNetworkVirtualBackgrounds.Available),
            // cisco jabber
            new CiscoJabberExternalMeetingFeatureLimit(domainFeatures.CiscoJabberExternalMeeting.Available),
            new UserAttributesFeatureLimit(domainFeatures.UserAttributes.Available),
            new FederationsFeatureLimit(domainFeatures.Federations.Available, domainFeatures.Federations.AccessLevel),
            new PresentationsFeatureLimit(domainFeatures.Presentations.Available, NumberLimit.FromNumber(domainFeatures.Presentations.StorageSizeMb)),
            new TimerFeatureLimit(domainFeatures.Timer.Available),
            new DeepFakeDetectorFeatureLimit(domainFeatures.DeepFakeDetector.Available, NumberLimit.FromNumber(domainFeatures.DeepFakeDetector.MaxDetectionsCount)),
            new ClientsTelemetryFeatureLimit(domainFeatures.ClientsTelemetry.Available),
            new ConferenceHistoryFeatureLimit(domainFeatures.ConferenceHistory.Available),
            new DlpFeatureLimit(domainFeatures.Dlp.Available),
            new MediaExportersFeatureLimit(domainFeatures.MediaExporters.Available),
            new SurveysFeatureLimit(domainFeatures.Surveys.Available),
            new SoundpadFeatureLimit(domainFeatures.Soundpad.Available),
            new OnboardingFeatureLimit(domainFeatures.Onboarding.Available),
            new BeautificationFeatureLimit(domainFeatures.Beautification.Available),
            new AgendaFeatureLimit(domainFeatures.Agenda.Available),
            new StreamRecognitionFeatureLimit(
                domainFeatures.StreamRecognition.Available,
                domainFeatures.StreamRecognition.SubtitlesFeature.Available,
                domainFeatures.StreamRecognition.TranscriptFeature.Available
            ),
            new MobilePushFeatureLimit(domainFeatures.MobilePush.Available),
            new TopicsFeatureLimit(domainFeatures.Topics.Available, domainFeatures.Topics.Suggestion?.Available ?? false),
            new WebhooksFeatureLimit(domainFeatures.Webhooks.Available, NumberLimit.FromNumber(domainFeatures.Webhooks.WebhooksCount)),
            new GuestAccessFeatureLimit(domainFeatures.GuestAccess.Available),
            new ExternalUploadFilesFeatureLimit(domainFeatures.ExternalUploadFiles.Available),
            new CustomAiFeatureLimit(domainFeatures.CustomAi.Available),
            new GroupingFeatureLimit(domainFeatures.Grouping.Available),
            new PersonalDataPolicyFeatureLimit(domainFeatures.PersonalDataPolicy.Available)
        );
    }

    /// <summary>
    /// Returns limits with only Stream filled, from the section's own CreateLimit. Every other
    /// member is left as the parameterless DomainFeatureLimits constructor leaves it, and Stream
    /// must be non-null.
    /// </summary>
    public static DomainFeatureLimits GetGeneralStreamDomainFeatureLimits(DomainFeatures domainFeatures)
    {
        // An object initializer on the parameterless constructor sets just this one property.
        // Nothing in this class merges these partial results with the core limits from
        // GetVksDomainFeatureLimits.
        return new DomainFeatureLimits
        {
            Stream = domainFeatures.Stream.CreateLimit()
        };
    }

    /// <summary>
    /// Returns limits with only Webinar filled. GetDomainFeatureOptions falls back to a default
    /// when Stream.Webinar is null, but this method reads Webinar directly, so it must only be
    /// called when the input has a webinar section.
    /// </summary>
    public static DomainFeatureLimits GetWebinarDomainFeatureLimits(DomainFeatures domainFeatures)
    {
        return new DomainFeatureLimits
        {
            Webinar = domainFeatures.Stream.Webinar.CreateLimit()
        };
    }

    /// <summary>
    /// Same pattern as the webinar method, for Broadcast: only that member is set. Stream.Broadcast
    /// is read without the null fallback the options builder uses, so it must be present.
    /// </summary>
    public static DomainFeatureLimits GetBroadcastDomainFeatureLimits(DomainFeatures domainFeatures)
    {
        return new DomainFeatureLimits
        {
            Broadcast = domainFeatures.Stream.Broadcast.CreateLimit()
        };
    }
}

/*
 * Converts a domain's per-feature settings between one combined DomainFeatures object and two
 * separate halves, limits and options. SplitLimits and SplitOptions call CreateLimit or
 * CreateOptions on each member, and the public getters reshape the result per product: the VKS set
 * drops Stream, each stream getter fills a single member, and the options getter adds Broadcast
 * and Webinar from the nested stream settings. Merge goes the other way, pairing each limit with
 * its same-named options through that settings type's Create. Summarize combines two limit sets,
 * FillDefaults fills null limits in place, and TryGetByFeatureType picks one member by feature and
 * product.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public static partial class FeaturePipeline
{
    /// <summary>
    /// Builds the options half for a domain. SplitOptions supplies one options object per feature
    /// member. Broadcast and Webinar, which SplitOptions leaves unassigned, are then read from the
    /// settings nested under Stream and stored as separate top-level members. The result is a new
    /// object on each call, and nothing is written back into features.
    /// </summary>
    public static DomainFeatureOptions GetDomainFeatureOptions(DomainFeatures features)
    {
        // Starts from the full per-member options. The two stream-related members are assigned
        // afterwards, so they replace whatever value the DomainFeatureOptions initializer left in
        // them.
        var options = SplitOptions(features);

        // Both lines use null-conditional access. A domain with no Stream, or with Stream but no
        // Broadcast, therefore gets BroadcastFeatureOptions.CreateDefault() instead of a null
        // member. For example, if features.Stream is set and its Broadcast is null, the result
        // holds the default broadcast options, while a present Webinar still yields its own
        // CreateOptions result on the next line.
        options.Broadcast = features.Stream?.Broadcast?.CreateOptions() ?? BroadcastFeatureOptions.CreateDefault();
        // This is the same rule for Webinar. The fallback to WebinarFeatureOptions.CreateDefault()
        // applies only when Stream or Webinar is null. When both are present, whatever
        // Webinar.CreateOptions returns is used as it is.
        options.Webinar   = features.Stream?.Webinar?.CreateOptions()   ?? WebinarFeatureOptions.CreateDefault();

        return options;
    }

    /// <summary>
    /// Builds the limits for the VKS product. It takes every per-feature limit that SplitLimits
    /// produces and then removes Stream. SplitLimits still runs features.Stream.CreateLimit()
    /// before that result is thrown away, so the Stream member of the input takes part in the call
    /// even though its limit never reaches the caller.
    /// </summary>
    public static DomainFeatureLimits GetVksDomainFeatureLimits(DomainFeatures features)
    {
        var limits = SplitLimits(features);

        // Clearing Stream keeps stream limits out of the VKS set. The stream side is built by
        // GetGeneralStreamDomainFeatureLimits and the webinar and broadcast getters instead. If
        // this object is later passed to FillDefaults, the null is replaced with
        // StreamFeatureLimit.CreateDefault(), so the cleared value does not survive that step.
        // Summarize would instead pass this null Stream on to CallSummarize.
        limits.Stream     = null;

        return limits;
    }

    /// <summary>
    /// Returns a limits object that holds only the Stream limit. The other members are not assigned
    /// by this initializer, so they keep whatever initial values DomainFeatureLimits gives them.
    /// Unlike GetDomainFeatureOptions, there is no null-conditional on features.Stream here, so the
    /// caller is expected to supply stream settings.
    /// </summary>
    public static DomainFeatureLimits GetGeneralStreamDomainFeatureLimits(DomainFeatures features)
    {
        return new()
        {
            Stream = features.Stream.CreateLimit()
        };
    }

    /// <summary>
    /// Returns a limits object with only Webinar set, taken from the webinar settings nested inside
    /// Stream. features.Stream is dereferenced with a plain dot to read Webinar, so a null Stream
    /// throws NullReferenceException before CreateLimit is reached. Callers therefore need Stream
    /// populated whenever they ask for webinar limits.
    /// </summary>
    public static DomainFeatureLimits GetWebinarDomainFeatureLimits(DomainFeatures features)
    {
        return new()
        {
            Webinar = features.Stream.Webinar.CreateLimit()
        };
    }

    /// <summary>
    /// This has the same shape as the webinar getter, but for Broadcast. Only the Broadcast member
    /// of the result is assigned. Stream must be non-null, because features.Stream.Broadcast is
    /// read without any null check.
    /// </summary>
    public static DomainFeatureLimits GetBroadcastDomainFeatureLimits(DomainFeatures features)
    {
        return new()
        {
            Broadcast = features.Stream.Broadcast.CreateLimit()
        };
    }

    /// <summary>
    /// Rebuilds a combined DomainFeatures from separate limits and options, the reverse of
    /// SplitLimits and SplitOptions. Each member comes from its settings type's static Create,
    /// given the limit and the options that share its member name. MediaExporters is the one
    /// pairing that goes through MediaExportersFeature.Create rather than a type ending in
    /// FeatureSettings. The top-level Broadcast and Webinar members of the inputs are not read
    /// here; only Stream is passed for the stream side. Both arguments are dereferenced for every
    /// member, so neither may be null.
    /// </summary>
    public static DomainFeatures Merge(DomainFeatureLimits limits, DomainFeatureOptions options)
    {
        // Each line is independent. For example, with limits.Chat = L and options.Chat = O, the
        // result's Chat is ChatFeatureSettings.Create(L, O), and no other member sees L or O. The
        // same member list is written out by hand in Summarize, FillDefaults, SplitLimits,
        // SplitOptions and the switch below. A feature added to DomainFeatures but left out of
        // this initializer is not carried into the merged result.
        return new()
        {
            ActivityMetrics                     = ActivityMetricsFeatureSettings.Create(limits.ActivityMetrics,                     options.ActivityMetrics),
            AiAssistant                         = AiAssistantFeatureSettings.Create(limits.AiAssistant,                             options.AiAssistant),
            Applications                        = ApplicationFeatureSettings.Create(limits.Applications,                            options.Applications),
            Billing                             = BillingFeatureSettings.Create(limits.Billing,                                     options.Billing),
            Calendars                           = CalendarFeatureSettings.Create(limits.Calendars,                                  options.Calendars),
            ChangeDomainName                    = ChangeDomainNameFeatureSettings.Create(limits.ChangeDomainName,                   options.ChangeDomainName),
            Chat                                = ChatFeatureSettings.Create(limits.Chat,                                           options.Chat),
            CiscoJabberExternalMeeting          = CiscoJabberExternalMeetingFeatureSettings.Create(limits.CiscoJabberExternalMeeting, options.CiscoJabberExternalMeeting),
            ConferenceHistory                   = ConferenceHistoryFeatureSettings.Create(limits.ConferenceHistory,                 options.ConferenceHistory),
            Conferencing                        = ConferencingFeatureSettings.Create(limits.Conferencing,                           options.Conferencing),
            CorpTelephony                       = CorpTelephonyFeatureSettings.Create(limits.CorpTelephony,                         options.CorpTelephony),
            CustomAi                            = CustomAiFeatureSettings.Create(limits.CustomAi,                                   options.CustomAi),
            DesktopMcp                          = DesktopMcpFeatureSettings.Create(limits.DesktopMcp,                               options.DesktopMcp),
            DomainReport                        = DomainReportFeatureSettings.Create(limits.DomainReport,                           options.DomainReport),
            Kiosk                               = KioskFeatureSettings.Create(limits.Kiosk,                                         options.Kiosk),
            Messenger                           = MessengerFeatureSettings.Create(limits.Messenger,                                 options.Messenger),
            NativeMobileConferencing            = NativeMobileConferencingFeatureSettings.Create(limits.NativeMobileConferencing,   options.NativeMobileConferencing),
            NativeMobileChats                   = NativeMobileChatsFeatureSettings.Create(limits.NativeMobileChats,                 options.NativeMobileChats),
            Notes                               = NotesFeatureSettings.Create(limits.Notes,                                         options.Notes),
            PersonalCustomVirtualBackgrounds    = PersonalCustomVirtualBackgroundsFeatureSettings.Create(limits.PersonalCustomVirtualBackgrounds, options.PersonalCustomVirtualBackgrounds),
            PrivateFileStorage                  = PrivateFileStorageFeatureSettings.Create(limits.PrivateFileStorage,               options.PrivateFileStorage),
            Recording                           = RecordingsFeatureSettings.Create(limits.Recording,                                options.Recording),
            Routing                             = RoutingFeatureSettings.Create(limits.Routing,                                     options.Routing),
            ServiceMenu                         = ServiceMenuFeatureSettings.Create(limits.ServiceMenu,                             options.ServiceMenu),
            SimultaneousTranslation             = SimultaneousTranslationFeatureSettings.Create(limits.SimultaneousTranslation,     options.SimultaneousTranslation),
            Sip                                 = SipFeatureSettings.Create(limits.Sip,                                             options.Sip),
            Stream                              = StreamFeatureSettings.Create(limits.Stream,                                       options.Stream),
            Transcribing                        = TranscribingFeatureSettings.Create(limits.Transcribing,                           options.Transcribing),
            Whiteboard                          = WhiteboardFeatureSettings.Create(limits.Whiteboard,                               options.Whiteboard),
            NeuralNetworkVirtualBackgrounds     = NeuralNetworkVirtualBackgroundsFeatureSettings.Create(limits.NeuralNetworkVirtualBackgrounds,                       options.NeuralNetworkVirtualBackgrounds),
            Beautification                      = BeautificationFeatureSettings.Create(limits.Beautification,                       options.Beautification),
            UserAttributes                      = UserAttributesFeatureSettings.Create(limits.UserAttributes,                       options.UserAttributes),
            Federations                         = FederationsFeatureSettings.Create(limits.Federations,                             options.Federations),
            Presentations                       = PresentationsFeatureSettings.Create(limits.Presentations,                         options.Presentations),
            Timer                               = TimerFeatureSettings.Create(limits.Timer,                                         options.Timer),
            DeepFakeDetector                    = DeepFakeDetectorFeatureSettings.Create(limits.DeepFakeDetector,                   options.DeepFakeDetector),
            ClientsTelemetry                    = ClientsTelemetryFeatureSettings.Create(limits.ClientsTelemetry,                   options.ClientsTelemetry),
            Soundpad                            = SoundpadFeatureSettings.Create(limits.Soundpad,                                   options.Soundpad),
            Dlp                                 = DlpFeatureSettings.Create(limits.Dlp,                                             options.Dlp),
            MediaExporters                      = MediaExportersFeature.Create(limits.MediaExporters,                               options.MediaExporters),
            Onboarding                          = OnboardingFeatureSettings.Create(limits.Onboarding,                               options.Onboarding),
            Surveys                             = SurveysFeatureSettings.Create(limits.Surveys,                                     options.Surveys),
            Agenda                              = AgendaFeatureSettings.Create(limits.Agenda,                                       options.Agenda),
            MobilePush                          = MobilePushFeatureSettings.Create(limits.MobilePush,                               options.MobilePush),
            StreamRecognition                   = StreamRecognitionFeatureSettings.Create(limits.StreamRecognition,                 options.StreamRecognition),
            Webhooks                            = WebhooksFeatureSettings.Create(limits.Webhooks,                                   options.Webhooks),
            Topics                              = TopicsFeatureSettings.Create(limits.Topics,                                       options.Topics),
            GuestAccess                         = GuestAccessFeatureSettings.Create(limits.GuestAccess,                             options.GuestAccess),
            ExternalUploadFiles                 = ExternalUploadFilesFeatureSettings.Create(limits.ExternalUploadFiles,             options.ExternalUploadFiles),
            UsersGroups                         = UsersGroupsFeatureSettings.Create(limits.UsersGroups,                             options.UsersGroups),
            PersonalDataPolicy                  = PersonalDataPolicyFeatureSettings.Create(limits.PersonalDataPolicy,               options.PersonalDataPolicy),
            AnonymousAccessExpiresNotification  = AnonymousAccessExpiresNotificationFeatureSettings.Create(limits.AnonymousAccessExpiresNotification, options.AnonymousAccessExpiresNotification),
        };
    }

    /// <summary>
    /// Combines two limit sets into a new one, member by member, by calling CallSummarize with the
    /// limit type given explicitly for each member. Neither a nor b is assigned to here; the result
    /// is a fresh DomainFeatureLimits. Both arguments are dereferenced for every member, so both
    /// must be non-null. How a null member on one side is combined with the other side is left to
    /// CallSummarize.
    /// </summary>
    public static DomainFeatureLimits Summarize(DomainFeatureLimits a, DomainFeatureLimits b)
    {
        // Each line pairs the same member of a and b. For example, Chat becomes
        // CallSummarize<ChatFeatureLimit>(a.Chat, b.Chat) and depends on no other member. The type
        // argument must match the member's declared limit type, so it has to be changed together
        // with that type. Broadcast and Webinar are not in this list, so the result leaves them
        // unassigned even when a or b carries them.
        return new()
        {
            ActivityMetrics                     = CallSummarize<ActivityMetricsFeatureLimit>                        (a.ActivityMetrics,                     b.ActivityMetrics),
            AiAssistant                         = CallSummarize<AiAssistantFeatureLimit>                            (a.AiAssistant,                         b.AiAssistant),
            Applications                        = CallSummarize<ApplicationsFeatureLimit>                           (a.Applications,                        b.Applications),
            Billing                             = CallSummarize<BillingFeatureLimit>                                (a.Billing,                             b.Billing),
            Calendars                           = CallSummarize<CalendarsFeatureLimit>                              (a.Calendars,                           b.Calendars),
            ChangeDomainName                    = CallSummarize<ChangeDomainNameFeatureLimit>                       (a.ChangeDomainName,                    b.ChangeDomainName),
            Chat                                = CallSummarize<ChatFeatureLimit>                                   (a.Chat,                                b.Chat),
            CiscoJabberExternalMeeting          = CallSummarize<CiscoJabberExternalMeetingFeatureLimit>             (a.CiscoJabberExternalMeeting,          b.CiscoJabberExternalMeeting),
            ConferenceHistory                   = CallSummarize<ConferenceHistoryFeatureLimit>                      (a.ConferenceHistory,                   b.ConferenceHistory),
            Conferencing                        = CallSummarize<ConferencingFeatureLimit>                           (a.Conferencing,                        b.Conferencing),
            CorpTelephony                       = CallSummarize<CorpTelephonyFeatureLimit>                          (a.CorpTelephony,                       b.CorpTelephony),
            CustomAi                            = CallSummarize<CustomAiFeatureLimit>                               (a.CustomAi,                            b.CustomAi),
            DesktopMcp                          = CallSummarize<DesktopMcpFeatureLimit>                             (a.DesktopMcp,                          b.DesktopMcp),
            DomainReport                        = CallSummarize<DomainReportFeatureLimit>                           (a.DomainReport,                        b.DomainReport),
            Kiosk                               = CallSummarize<KioskFeatureLimit>                                  (a.Kiosk,                               b.Kiosk),
            Messenger                           = CallSummarize<MessengerFeatureLimit>                              (a.Messenger,                           b.Messenger),
            NativeMobileConferencing            = CallSummarize<NativeMobileConferencingFeatureLimit>               (a.NativeMobileConferencing,            b.NativeMobileConferencing),
            NativeMobileChats                   = CallSummarize<NativeMobileChatsFeatureLimit>                      (a.NativeMobileChats,                   b.NativeMobileChats),
            Notes                               = CallSummarize<NotesFeatureLimit>                                  (a.Notes,                               b.Notes),
            PersonalCustomVirtualBackgrounds    = CallSummarize<PersonalCustomVirtualBackgroundsFeatureLimit>       (a.PersonalCustomVirtualBackgrounds,    b.PersonalCustomVirtualBackgrounds),
            PrivateFileStorage                  = CallSummarize<PrivateFileStorageFeatureLimit>                     (a.PrivateFileStorage,                  b.PrivateFileStorage),
            Recording                           = CallSummarize<RecordingFeatureLimit>                              (a.Recording,                           b.Recording),
            Routing                             = CallSummarize<RoutingFeatureLimit>                                (a.Routing,                             b.Routing),
            ServiceMenu                         = CallSummarize<ServiceMenuFeatureLimit>                            (a.ServiceMenu,                         b.ServiceMenu),
            SimultaneousTranslation             = CallSummarize<SimultaneousTranslationFeatureLimit>                (a.SimultaneousTranslation,             b.SimultaneousTranslation),
            Sip                                 = CallSummarize<SipFeatureLimit>                                    (a.Sip,                                 b.Sip),
            Stream                              = CallSummarize<StreamFeatureLimit>                                 (a.Stream,                              b.Stream),
            Transcribing                        = CallSummarize<TranscribingFeatureLimit>                           (a.Transcribing,                        b.Transcribing),
            Whiteboard                          = CallSummarize<WhiteboardFeatureLimit>                             (a.Whiteboard,                          b.Whiteboard),
            NeuralNetworkVirtualBackgrounds     = CallSummarize<NeuralNetworkVirtualBackgroundsFeatureLimit>        (a.NeuralNetworkVirtualBackgrounds,     b.NeuralNetworkVirtualBackgrounds),
            Beautification                      = CallSummarize<BeautificationFeatureLimit>                         (a.Beautification,                      b.Beautification),
            UserAttributes                      = CallSummarize<UserAttributesFeatureLimit>                         (a.UserAttributes,                      b.UserAttributes),
            Federations                         = CallSummarize<FederationsFeatureLimit>                            (a.Federations,                         b.Federations),
            Presentations                       = CallSummarize<PresentationsFeatureLimit>                          (a.Presentations,                       b.Presentations),
            Timer                               = CallSummarize<TimerFeatureLimit>                                  (a.Timer,                               b.Timer),
            DeepFakeDetector                    = CallSummarize<DeepFakeDetectorFeatureLimit>                       (a.DeepFakeDetector,                    b.DeepFakeDetector),
            ClientsTelemetry                    = CallSummarize<ClientsTelemetryFeatureLimit>                       (a.ClientsTelemetry,                    b.ClientsTelemetry),
            Soundpad                            = CallSummarize<SoundpadFeatureLimit>                               (a.Soundpad,                            b.Soundpad),
            Dlp                                 = CallSummarize<DlpFeatureLimit>                                    (a.Dlp,                                 b.Dlp),
            MediaExporters                      = CallSummarize<MediaExportersFeatureLimit>                         (a.MediaExporters,                      b.MediaExporters),
            Onboarding                          = CallSummarize<OnboardingFeatureLimit>                             (a.Onboarding,                          b.Onboarding),
            Surveys                             = CallSummarize<SurveysFeatureLimit>                                (a.Surveys,                             b.Surveys),
            Agenda                              = CallSummarize<AgendaFeatureLimit>                                 (a.Agenda,                              b.Agenda),
            MobilePush                          = CallSummarize<MobilePushFeatureLimit>                             (a.MobilePush,                          b.MobilePush),
            StreamRecognition                   = CallSummarize<StreamRecognitionFeatureLimit>                      (a.StreamRecognition,                   b.StreamRecognition),
            Webhooks                            = CallSummarize<WebhooksFeatureLimit>                               (a.Webhooks,                            b.Webhooks),
            Topics                              = CallSummarize<TopicsFeatureLimit>                                 (a.Topics,                              b.Topics),
            GuestAccess                         = CallSummarize<GuestAccessFeatureLimit>                            (a.GuestAccess,                         b.GuestAccess),
            ExternalUploadFiles                 = CallSummarize<ExternalUploadFilesFeatureLimit>                    (a.ExternalUploadFiles,                 b.ExternalUploadFiles),
            UsersGroups                         = CallSummarize<UsersGroupsFeatureLimit>                            (a.UsersGroups,                         b.UsersGroups),
            PersonalDataPolicy                  = CallSummarize<PersonalDataPolicyFeatureLimit>                     (a.PersonalDataPolicy,                  b.PersonalDataPolicy),
            AnonymousAccessExpiresNotification  = CallSummarize<AnonymousAccessExpiresNotificationFeatureLimit>     (a.AnonymousAccessExpiresNotification,  b.AnonymousAccessExpiresNotification),
        };
    }

    /// <summary>
    /// Changes the given object in place and returns nothing. Every listed member that is null gets
    /// a fresh default limit, and every member that is already set keeps its value. Because ??=
    /// evaluates CreateDefault only when the member is null, a set member is neither replaced nor
    /// causes a default to be built. Calling it a second time leaves the members the first call
    /// filled untouched. limits itself must be non-null, since every line reads a member from it.
    /// </summary>
    public static void FillDefaults(DomainFeatureLimits limits)
    {
        // Each line stands alone, so the order of these assignments has no effect. For example,
        // with Chat already set and ActivityMetrics null, only ActivityMetrics is replaced, by
        // ActivityMetricsFeatureLimit.CreateDefault(), and Chat stays the same instance.
        limits.ActivityMetrics                          ??= ActivityMetricsFeatureLimit.CreateDefault();
        limits.AiAssistant                              ??= AiAssistantFeatureLimit.CreateDefault();
        limits.Applications                             ??= ApplicationsFeatureLimit.CreateDefault();
        limits.Billing                                  ??= BillingFeatureLimit.CreateDefault();
        limits.Calendars                                ??= CalendarsFeatureLimit.CreateDefault();
        limits.ChangeDomainName                         ??= ChangeDomainNameFeatureLimit.CreateDefault();
        limits.Chat                                     ??= ChatFeatureLimit.CreateDefault();
        limits.CiscoJabberExternalMeeting               ??= CiscoJabberExternalMeetingFeatureLimit.CreateDefault();
        limits.ConferenceHistory                        ??= ConferenceHistoryFeatureLimit.CreateDefault();
        limits.Conferencing                             ??= ConferencingFeatureLimit.CreateDefault();
        limits.CorpTelephony                            ??= CorpTelephonyFeatureLimit.CreateDefault();
        limits.CustomAi                                 ??= CustomAiFeatureLimit.CreateDefault();
        limits.DesktopMcp                               ??= DesktopMcpFeatureLimit.CreateDefault();
        limits.DomainReport                             ??= DomainReportFeatureLimit.CreateDefault();
        limits.Kiosk                                    ??= KioskFeatureLimit.CreateDefault();
        limits.Messenger                                ??= MessengerFeatureLimit.CreateDefault();
        limits.NativeMobileConferencing                 ??= NativeMobileConferencingFeatureLimit.CreateDefault();
        limits.NativeMobileChats                        ??= NativeMobileChatsFeatureLimit.CreateDefault();
        limits.Notes                                    ??= NotesFeatureLimit.CreateDefault();
        limits.PersonalCustomVirtualBackgrounds         ??= PersonalCustomVirtualBackgroundsFeatureLimit.CreateDefault();
        limits.PrivateFileStorage                       ??= PrivateFileStorageFeatureLimit.CreateDefault();
        limits.Recording                                ??= RecordingFeatureLimit.CreateDefault();
        limits.Routing                                  ??= RoutingFeatureLimit.CreateDefault();
        limits.ServiceMenu                              ??= ServiceMenuFeatureLimit.CreateDefault();
        limits.SimultaneousTranslation                  ??= SimultaneousTranslationFeatureLimit.CreateDefault();
        limits.Sip                                      ??= SipFeatureLimit.CreateDefault();
        // Stream is the member GetVksDomainFeatureLimits sets to null. Running this on a VKS limit
        // set therefore gives it StreamFeatureLimit.CreateDefault() here.
        limits.Stream                                   ??= StreamFeatureLimit.CreateDefault();
        limits.Transcribing                             ??= TranscribingFeatureLimit.CreateDefault();
        limits.Whiteboard                               ??= WhiteboardFeatureLimit.CreateDefault();
        limits.NeuralNetworkVirtualBackgrounds          ??= NeuralNetworkVirtualBackgroundsFeatureLimit.CreateDefault();
        limits.Beautification                           ??= BeautificationFeatureLimit.CreateDefault();
        limits.UserAttributes                           ??= UserAttributesFeatureLimit.CreateDefault();
        limits.Federations                              ??= FederationsFeatureLimit.CreateDefault();
        limits.Presentations                            ??= PresentationsFeatureLimit.CreateDefault();
        limits.Timer                                    ??= TimerFeatureLimit.CreateDefault();
        limits.DeepFakeDetector                         ??= DeepFakeDetectorFeatureLimit.CreateDefault();
        limits.ClientsTelemetry                         ??= ClientsTelemetryFeatureLimit.CreateDefault();
        limits.Soundpad                                 ??= SoundpadFeatureLimit.CreateDefault();
        limits.Dlp                                      ??= DlpFeatureLimit.CreateDefault();
        limits.MediaExporters                           ??= MediaExportersFeatureLimit.CreateDefault();
        limits.Onboarding                               ??= OnboardingFeatureLimit.CreateDefault();
        limits.Surveys                                  ??= SurveysFeatureLimit.CreateDefault();
        limits.Agenda                                   ??= AgendaFeatureLimit.CreateDefault();
        limits.MobilePush                               ??= MobilePushFeatureLimit.CreateDefault();
        limits.StreamRecognition                        ??= StreamRecognitionFeatureLimit.CreateDefault();
        limits.Webhooks                                 ??= WebhooksFeatureLimit.CreateDefault();
        limits.Topics                                   ??= TopicsFeatureLimit.CreateDefault();
        limits.GuestAccess                              ??= GuestAccessFeatureLimit.CreateDefault();
        limits.ExternalUploadFiles                      ??= ExternalUploadFilesFeatureLimit.CreateDefault();
        limits.UsersGroups                              ??= UsersGroupsFeatureLimit.CreateDefault();
        limits.PersonalDataPolicy                       ??= PersonalDataPolicyFeatureLimit.CreateDefault();
        // The list ends with the last feature member. The top-level Broadcast and Webinar members,
        // which the webinar and broadcast getters fill, get no default here and stay as they are.
        limits.AnonymousAccessExpiresNotification       ??= AnonymousAccessExpiresNotificationFeatureLimit.CreateDefault();
    }

    /// <summary>
    /// Produces the limits half of a DomainFeatures by calling CreateLimit on each feature member,
    /// one line per member, into a new object. Every member is reached with a plain dot, so whether
    /// a null member is accepted depends on CreateLimit. Among these methods,
    /// GetVksDomainFeatureLimits is the public caller.
    /// </summary>
    private static DomainFeatureLimits SplitLimits(DomainFeatures features)
    {
        // Stream is converted here as a whole. Broadcast and Webinar are not assigned, so among
        // these methods they appear in a limit set only through GetWebinarDomainFeatureLimits and
        // GetBroadcastDomainFeatureLimits.
        return new()
        {
            ActivityMetrics                     = features.ActivityMetrics.CreateLimit(),
            AiAssistant                         = features.AiAssistant.CreateLimit(),
            Applications                        = features.Applications.CreateLimit(),
            Billing                             = features.Billing.CreateLimit(),
            Calendars                           = features.Calendars.CreateLimit(),
            ChangeDomainName                    = features.ChangeDomainName.CreateLimit(),
            Chat                                = features.Chat.CreateLimit(),
            CiscoJabberExternalMeeting          = features.CiscoJabberExternalMeeting.CreateLimit(),
            ConferenceHistory                   = features.ConferenceHistory.CreateLimit(),
            Conferencing                        = features.Conferencing.CreateLimit(),
            CorpTelephony                       = features.CorpTelephony.CreateLimit(),
            CustomAi                            = features.CustomAi.CreateLimit(),
            DesktopMcp                          = features.DesktopMcp.CreateLimit(),
            DomainReport                        = features.DomainReport.CreateLimit(),
            Kiosk                               = features.Kiosk.CreateLimit(),
            Messenger                           = features.Messenger.CreateLimit(),
            NativeMobileConferencing            = features.NativeMobileConferencing.CreateLimit(),
            NativeMobileChats                   = features.NativeMobileChats.CreateLimit(),
            Notes                               = features.Notes.CreateLimit(),
            PersonalCustomVirtualBackgrounds    = features.PersonalCustomVirtualBackgrounds.CreateLimit(),
            PrivateFileStorage                  = features.PrivateFileStorage.CreateLimit(),
            Recording                           = features.Recording.CreateLimit(),
            Routing                             = features.Routing.CreateLimit(),
            ServiceMenu                         = features.ServiceMenu.CreateLimit(),
            SimultaneousTranslation             = features.SimultaneousTranslation.CreateLimit(),
            Sip                                 = features.Sip.CreateLimit(),
            Stream                              = features.Stream.CreateLimit(),
            Transcribing                        = features.Transcribing.CreateLimit(),
            Whiteboard                          = features.Whiteboard.CreateLimit(),
            NeuralNetworkVirtualBackgrounds     = features.NeuralNetworkVirtualBackgrounds.CreateLimit(),
            Beautification                      = features.Beautification.CreateLimit(),
            UserAttributes                      = features.UserAttributes.CreateLimit(),
            Federations                         = features.Federations.CreateLimit(),
            Presentations                       = features.Presentations.CreateLimit(),
            Timer                               = features.Timer.CreateLimit(),
            DeepFakeDetector                    = features.DeepFakeDetector.CreateLimit(),
            ClientsTelemetry                    = features.ClientsTelemetry.CreateLimit(),
            Soundpad                            = features.Soundpad.CreateLimit(),
            Dlp                                 = features.Dlp.CreateLimit(),
            MediaExporters                      = features.MediaExporters.CreateLimit(),
            Onboarding                          = features.Onboarding.CreateLimit(),
            Surveys                             = features.Surveys.CreateLimit(),
            Agenda                              = features.Agenda.CreateLimit(),
            MobilePush                          = features.MobilePush.CreateLimit(),
            StreamRecognition                   = features.StreamRecognition.CreateLimit(),
            Webhooks                            = features.Webhooks.CreateLimit(),
            Topics                              = features.Topics.CreateLimit(),
            GuestAccess                         = features.GuestAccess.CreateLimit(),
            ExternalUploadFiles                 = features.ExternalUploadFiles.CreateLimit(),
            UsersGroups                         = features.UsersGroups.CreateLimit(),
            PersonalDataPolicy                  = features.PersonalDataPolicy.CreateLimit(),
            AnonymousAccessExpiresNotification  = features.AnonymousAccessExpiresNotification.CreateLimit(),
        };
    }

    /// <summary>
    /// This is the options counterpart of SplitLimits. It calls CreateOptions on each feature
    /// member and stores the results in a new DomainFeatureOptions, and GetDomainFeatureOptions is
    /// its caller. As with limits, each member is reached with a plain dot, so how a null member
    /// behaves depends on CreateOptions.
    /// </summary>
    private static DomainFeatureOptions SplitOptions(DomainFeatures features)
    {
        // Stream is converted whole here, while the options for its nested Broadcast and Webinar
        // are left unassigned. GetDomainFeatureOptions adds those two as separate top-level
        // members after this returns.
        return new()
        {
            ActivityMetrics                     = features.ActivityMetrics.CreateOptions(),
            AiAssistant                         = features.AiAssistant.CreateOptions(),
            Applications                        = features.Applications.CreateOptions(),
            Billing                             = features.Billing.CreateOptions(),
            Calendars                           = features.Calendars.CreateOptions(),
            ChangeDomainName                    = features.ChangeDomainName.CreateOptions(),
            Chat                                = features.Chat.CreateOptions(),
            CiscoJabberExternalMeeting          = features.CiscoJabberExternalMeeting.CreateOptions(),
            ConferenceHistory                   = features.ConferenceHistory.CreateOptions(),
            Conferencing                        = features.Conferencing.CreateOptions(),
            CorpTelephony                       = features.CorpTelephony.CreateOptions(),
            CustomAi                            = features.CustomAi.CreateOptions(),
            DesktopMcp                          = features.DesktopMcp.CreateOptions(),
            DomainReport                        = features.DomainReport.CreateOptions(),
            Kiosk                               = features.Kiosk.CreateOptions(),
            Messenger                           = features.Messenger.CreateOptions(),
            NativeMobileConferencing            = features.NativeMobileConferencing.CreateOptions(),
            NativeMobileChats                   = features.NativeMobileChats.CreateOptions(),
            Notes                               = features.Notes.CreateOptions(),
            PersonalCustomVirtualBackgrounds    = features.PersonalCustomVirtualBackgrounds.CreateOptions(),
            PrivateFileStorage                  = features.PrivateFileStorage.CreateOptions(),
            Recording                           = features.Recording.CreateOptions(),
            Routing                             = features.Routing.CreateOptions(),
            ServiceMenu                         = features.ServiceMenu.CreateOptions(),
            SimultaneousTranslation             = features.SimultaneousTranslation.CreateOptions(),
            Sip                                 = features.Sip.CreateOptions(),
            Stream                              = features.Stream.CreateOptions(),
            Transcribing                        = features.Transcribing.CreateOptions(),
            Whiteboard                          = features.Whiteboard.CreateOptions(),
            NeuralNetworkVirtualBackgrounds     = features.NeuralNetworkVirtualBackgrounds.CreateOptions(),
            Beautification                      = features.Beautification.CreateOptions(),
            UserAttributes                      = features.UserAttributes.CreateOptions(),
            Federations                         = features.Federations.CreateOptions(),
            Presentations                       = features.Presentations.CreateOptions(),
            Timer                               = features.Timer.CreateOptions(),
            DeepFakeDetector                    = features.DeepFakeDetector.CreateOptions(),
            ClientsTelemetry                    = features.ClientsTelemetry.CreateOptions(),
            Soundpad                            = features.Soundpad.CreateOptions(),
            Dlp                                 = features.Dlp.CreateOptions(),
            MediaExporters                      = features.MediaExporters.CreateOptions(),
            Onboarding                          = features.Onboarding.CreateOptions(),
            Surveys                             = features.Surveys.CreateOptions(),
            Agenda                              = features.Agenda.CreateOptions(),
            MobilePush                          = features.MobilePush.CreateOptions(),
            StreamRecognition                   = features.StreamRecognition.CreateOptions(),
            Webhooks                            = features.Webhooks.CreateOptions(),
            Topics                              = features.Topics.CreateOptions(),
            GuestAccess                         = features.GuestAccess.CreateOptions(),
            ExternalUploadFiles                 = features.ExternalUploadFiles.CreateOptions(),
            UsersGroups                         = features.UsersGroups.CreateOptions(),
            PersonalDataPolicy                  = features.PersonalDataPolicy.CreateOptions(),
            AnonymousAccessExpiresNotification  = features.AnonymousAccessExpiresNotification.CreateOptions(),
        };
    }

    /// <summary>
    /// Получает настройки по идентификатору возможности доменной фичи
    /// </summary>
    /// <param name="featureType">тип возможности в фичах</param>
    /// <param name="productType">тип системы для фичи</param>
    /// <param name="features">фичи домена</param>
    /// <param name="settings">возможные настройки для фичи</param>
    public static bool TryGetByFeatureType(FeatureType featureType, ProductType productType, DomainFeatures features, out FeatureSettings settings)
    {
        // The switch maps a FeatureType to one member of features, gated by product type. Most
        // cases accept only ProductType.Vcs, and any other product breaks out to the false path at
        // the end. Presentations is the one case that also accepts Webinar and Broadcast. A true
        // result means the type applies to that product, not that settings were found: the
        // assigned member, or a nested one read through ?., may still be null. features is read
        // only after a case and product match.
        switch (featureType)
        {
            // For example, ActivityMetrics with ProductType.Vcs returns true with
            // features.ActivityMetrics. The same feature with ProductType.Webinar fails the check,
            // breaks, and ends with false and a null settings value.
            case FeatureType.ActivityMetrics:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.ActivityMetrics;
                        return true;
                    }

                    // break leaves the switch rather than falling into the next case. The out
                    // parameter is then assigned at the end of the method, which C# requires on
                    // every path before returning.
                    break;
                }
            case FeatureType.AiAssistant:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.AiAssistant;
                        return true;
                    }

                    break;
                }
            case FeatureType.Applications:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Applications;
                        return true;
                    }

                    break;
                }
            case FeatureType.Billing:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Billing;
                        return true;
                    }

                    break;
                }
            case FeatureType.Calendars:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Calendars;
                        return true;
                    }

                    break;
                }
            case FeatureType.ChangeDomainName:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.ChangeDomainName;
                        return true;
                    }

                    break;
                }
            case FeatureType.Chat:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Chat;
                        return true;
                    }

                    break;
                }
            case FeatureType.CiscoJabberExternalMeeting:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.CiscoJabberExternalMeeting;
                        return true;
                    }

                    break;
                }
            case FeatureType.ConferenceHistory:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.ConferenceHistory;
                        return true;
                    }

                    break;
                }
            case FeatureType.Conferencing:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Conferencing;
                        return true;
                    }

                    break;
                }
            case FeatureType.CorpTelephony:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.CorpTelephony;
                        return true;
                    }

                    break;
                }
            case FeatureType.CustomAi:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.CustomAi;
                        return true;
                    }

                    break;
                }
            case FeatureType.DesktopMcp:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.DesktopMcp;
                        return true;
                    }

                    break;
                }
            case FeatureType.DomainReport:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.DomainReport;
                        return true;
                    }

                    break;
                }
            case FeatureType.Kiosk:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Kiosk;
                        return true;
                    }

                    break;
                }
            case FeatureType.Messenger:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Messenger;
                        return true;
                    }

                    break;
                }
            case FeatureType.NativeMobileConferencing:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.NativeMobileConferencing;
                        return true;
                    }

                    break;
                }
            case FeatureType.NativeMobileChats:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.NativeMobileChats;
                        return true;
                    }

                    break;
                }
            // FeatureType.Note maps to the Notes member, so the enum name and the property name
            // differ by one letter. A search for one will not find the other.
            case FeatureType.Note:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Notes;
                        return true;
                    }

                    break;
                }
            case FeatureType.PersonalCustomVirtualBackgrounds:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.PersonalCustomVirtualBackgrounds;
                        return true;
                    }

                    break;
                }
            case FeatureType.PrivateFileStorage:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.PrivateFileStorage;
                        return true;
                    }

                    break;
                }
            case FeatureType.Recording:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Recording;
                        return true;
                    }

                    break;
                }
            case FeatureType.Routing:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Routing;
                        return true;
                    }

                    break;
                }
            case FeatureType.ServiceMenu:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.ServiceMenu;
                        return true;
                    }

                    break;
                }
            case FeatureType.SimultaneousTranslation:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.SimultaneousTranslation;
                        return true;
                    }

                    break;
                }
            case FeatureType.Sip:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Sip;
                        return true;
                    }

                    break;
                }
            // The whole Stream settings are returned only for Vcs. The webinar and broadcast
            // products reach settings under Stream only through the Presentations case below.
            case FeatureType.Stream:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Stream;
                        return true;
                    }

                    break;
                }
            // Presentations is looked up per product. Vcs reads the domain-level member, while
            // Webinar and Broadcast read the Presentations nested under Stream. All three branches
            // return true, even when Stream or the nested settings are null. A product type
            // outside these three leaves the inner switch and breaks to false.
            case FeatureType.Presentations:
                {
                    switch (productType)
                    {
                        case ProductType.Vcs:
                            settings = features.Presentations;
                            return true;
                        case ProductType.Webinar:
                            // For example, with features.Stream set but its Webinar null, settings
                            // becomes null and the method still returns true. Callers must check
                            // settings for null as well as the return value.
                            settings = features.Stream?.Webinar?.Presentations;
                            return true;
                        case ProductType.Broadcast:
                            // This mirrors the webinar branch. A null Stream or Broadcast gives a
                            // null settings value together with a true result.
                            settings = features.Stream?.Broadcast?.Presentations;
                            return true;
                    }

                    break;
                }
            // FeatureType.Transcribe maps to the Transcribing member, so the enum and property
            // names differ here too.
            case FeatureType.Transcribe:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Transcribing;
                        return true;
                    }

                    break;
                }
            // ShortSummary reads Summarization inside Transcribing rather than a domain-level
            // member. With Transcribing null, ?. yields a null settings value while the method
            // still returns true for Vcs.
            case FeatureType.ShortSummary:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Transcribing?.Summarization;
                        return true;
                    }

                    break;
                }
            case FeatureType.Whiteboard:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Whiteboard;
                        return true;
                    }

                    break;
                }
            case FeatureType.NeuralNetworkVirtualBackgrounds:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.NeuralNetworkVirtualBackgrounds;
                        return true;
                    }

                    break;
                }
            case FeatureType.Beautification:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Beautification;
                        return true;
                    }

                    break;
                }
            case FeatureType.UserAttributes:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.UserAttributes;
                        return true;
                    }

                    break;
                }
            case FeatureType.Federations:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Federations;
                        return true;
                    }

                    break;
                }
            case FeatureType.Timer:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Timer;
                        return true;
                    }

                    break;
                }
            case FeatureType.DeepFakeDetector:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.DeepFakeDetector;
                        return true;
                    }

                    break;
                }
            case FeatureType.ClientsTelemetry:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.ClientsTelemetry;
                        return true;
                    }

                    break;
                }
            case FeatureType.Soundpad:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Soundpad;
                        return true;
                    }

                    break;
                }
            case FeatureType.Dlp:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Dlp;
                        return true;
                    }

                    break;
                }
            // MediaExporters is returned as stored. Its settings type is the one built in Merge by
            // MediaExportersFeature.Create.
            case FeatureType.MediaExporters:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.MediaExporters;
                        return true;
                    }

                    break;
                }
            case FeatureType.Onboarding:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Onboarding;
                        return true;
                    }

                    break;
                }
            case FeatureType.Surveys:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Surveys;
                        return true;
                    }

                    break;
                }
            case FeatureType.Agenda:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Agenda;
                        return true;
                    }

                    break;
                }
            // Asking for StreamRecognition returns the parent settings as a whole. The subtitle
            // and transcript types below return only the part nested inside it.
            case FeatureType.StreamRecognition:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.StreamRecognition;
                        return true;
                    }

                    break;
                }
            // Subtitles come from StreamRecognition.SubtitlesFeature. A null StreamRecognition
            // gives null settings together with true for Vcs.
            case FeatureType.StreamRecognitionSubtitles:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.StreamRecognition?.SubtitlesFeature;
                        return true;
                    }

                    break;
                }
            // Transcript settings follow the same nested rule through
            // StreamRecognition.TranscriptFeature.
            case FeatureType.StreamRecognitionTranscript:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.StreamRecognition?.TranscriptFeature;
                        return true;
                    }

                    break;
                }
            case FeatureType.Webhooks:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Webhooks;
                        return true;
                    }

                    break;
                }
            // Topics returns the whole topics settings. TopicSuggestions below returns only their
            // Suggestion part.
            case FeatureType.Topics:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Topics;
                        return true;
                    }

                    break;
                }
            // TopicSuggestions reads Topics.Suggestion. A null Topics yields null settings and
            // still true for Vcs.
            case FeatureType.TopicSuggestions:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.Topics?.Suggestion;
                        return true;
                    }

                    break;
                }
            case FeatureType.GuestAccess:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.GuestAccess;
                        return true;
                    }

                    break;
                }
            case FeatureType.ExternalUploadFiles:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.ExternalUploadFiles;
                        return true;
                    }

                    break;
                }
            case FeatureType.UsersGroups:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.UsersGroups;
                        return true;
                    }

                    break;
                }
            case FeatureType.PersonalDataPolicy:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.PersonalDataPolicy;
                        return true;
                    }

                    break;
                }
            // This is the last case. Any FeatureType value without a case above, including any
            // added to the enum later, skips the switch and reaches the false path.
            case FeatureType.AnonymousAccessExpiresNotification:
                {
                    if (productType == ProductType.Vcs)
                    {
                        settings = features.AnonymousAccessExpiresNotification;
                        return true;
                    }

                    break;
                }
        }

        // This is reached for every FeatureType without a case and for every case whose product
        // check fails. settings gets the default of its reference type, which is null.
        settings = default;
        // false means there is no mapping for this feature and product pair. Only a true result
        // says the lookup applied, and even then settings may be null.
        return false;
    }
}

/*
 * Collects every per-feature settings object for a domain, with the author and time of the last
 * change. Property initializers give each feature its CreateDefault state. CreateOnPremDefault
 * replaces only federations, while Default supplies service menu, calendars, kiosk, SIP,
 * recording, conferencing, applications and transcribing. Modified and ModifiedBy have private
 * setters and change only through SetModifyBy. Most feature properties are init-only, but Cisco
 * Jabber, corporate telephony, messenger, simultaneous translation and SIP can be reassigned
 * later.
 */
using TelnoVik.Talk.Common.Compare;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;
using TelnoVik.Talk.Platform.UserDomains.Configuration.Calendar;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class DomainFeatures
{
    [NonComparableProperty]
    public DateTime? Modified { get; private set; }

    public string ModifiedBy { get; private set; }

    /// <summary>
    /// Federations is created with two true flags and FederationsAccessLevel.Full; every other
    /// feature keeps its initializer default.
    /// </summary>
    public static DomainFeatures CreateOnPremDefault() => new()
    {
        Federations = FederationsFeatureSettings.Create(true, true, FederationsAccessLevel.Full)
    };

    /// <summary>
    /// Builds a preset in which the listed features replace their initializer defaults and all the
    /// others keep them.
    /// </summary>
    public static DomainFeatures Default()
    {
        // IsEditable and EnableExternalCalendars are set after Create, on the same object that the
        // initializer below stores.
        var calendars = CalendarFeatureSettings.Create(true, true, TalkCalendarIntegrationSettings.Create(), false, true);
        calendars.IsEditable = true;
        calendars.EnableExternalCalendars = true;

        // SIP likewise gets EnableIncomingCalls switched on after creation and before it is
        // stored.
        var sip = SipFeatureSettings.Create(true, true);
        sip.EnableIncomingCalls = true;

        return new()
        {
            ServiceMenu = ServiceMenuFeatureSettings.Create(false, false),
            Calendars = calendars,
            Kiosk = KioskFeatureSettings.Create(true, true, maxKioskCount: 1),
            Sip = sip,
            Recording = RecordingsFeatureSettings.CreateDefault(),

            Conferencing = ConferencingFeatureSettings.Create(
                true,
                true,
                200,
                null,
                1,
                null,
                string.Empty,
                false,
                true,
                false,
                true,
                true,
                true,
                true,
                true,
                true,
                FeatureSettings.Active,
                true,
                true,
                true,
                false,
                false,
                false,
                false
            ),

            Applications = ApplicationFeatureSettings.Create(true, true, ApplicationRateLimitSettings.Create(50, 1)),

            Transcribing = TranscribingFeatureSettings.Create(true, true, false, null, null, null, null),
        };
    }

    /// <summary>
    /// Records who changed the features. A missing or null time becomes DateTime.UtcNow at the
    /// moment of the call, so SetModifyBy(id) stamps the current time while SetModifyBy(id, t)
    /// stores t unchanged.
    /// </summary>
    public void SetModifyBy(string modifyById, DateTime? modified = null)
    {
        ModifiedBy = modifyById;
        Modified = modified ?? DateTime.UtcNow;
    }

    /// <summary>
    /// Each initializer calls that feature's CreateDefault for every new instance. Default and
    /// CreateOnPremDefault replace some of these values through their object initializers, which
    /// init-only properties allow.
    /// </summary>
    public ActivityMetricsFeatureSettings ActivityMetrics { get; init; } = ActivityMetricsFeatureSettings.CreateDefault();
    public AiAssistantFeatureSettings AiAssistant { get; init; } = AiAssistantFeatureSettings.CreateDefault();
    public ApplicationFeatureSettings Applications { get; init; } = ApplicationFeatureSettings.CreateDefault();
    public BillingFeatureSettings Billing { get; init; } = BillingFeatureSettings.CreateDefault();
    public CalendarFeatureSettings Calendars { get; init; } = CalendarFeatureSettings.CreateDefault();
    public ChangeDomainNameFeatureSettings ChangeDomainName { get; init; } = ChangeDomainNameFeatureSettings.CreateDefault();
    public ChatFeatureSettings Chat { get; init; } = ChatFeatureSettings.CreateDefault();
    /// <summary>
    /// Settable, unlike most of its neighbours, so this feature's settings can be swapped after
    /// construction.
    /// </summary>
    public CiscoJabberExternalMeetingFeatureSettings CiscoJabberExternalMeeting { get; set; } = CiscoJabberExternalMeetingFeatureSettings.CreateDefault();
    public ConferenceHistoryFeatureSettings ConferenceHistory { get; init; } = ConferenceHistoryFeatureSettings.CreateDefault();
    public ConferencingFeatureSettings Conferencing { get; init; } = ConferencingFeatureSettings.CreateDefault();
    public CorpTelephonyFeatureSettings CorpTelephony { get; set; } = CorpTelephonyFeatureSettings.CreateDefault();
    /// <summary>
    /// The default is unavailable and disabled with scenarios off, so IsScenariosActive is false.
    /// </summary>
    public CustomAiFeatureSettings CustomAi { get; init; } = CustomAiFeatureSettings.CreateDefault();
    /// <summary>
    /// The default is unavailable and disabled.
    /// </summary>
    public DesktopMcpFeatureSettings DesktopMcp { get; init; } = DesktopMcpFeatureSettings.CreateDefault();
    public DomainReportFeatureSettings DomainReport { get; init; } = DomainReportFeatureSettings.CreateDefault();
    public KioskFeatureSettings Kiosk { get; init; } = KioskFeatureSettings.CreateDefault();
    public MessengerFeatureSettings Messenger { get; set; } = MessengerFeatureSettings.CreateDefault();
    public NativeMobileConferencingFeatureSettings NativeMobileConferencing { get; init; } = NativeMobileConferencingFeatureSettings.CreateDefault();
    public NativeMobileChatsFeatureSettings NativeMobileChats { get; init; } = NativeMobileChatsFeatureSettings.CreateDefault();
    public NotesFeatureSettings Notes { get; init; } = NotesFeatureSettings.CreateDefault();
    public PersonalCustomVirtualBackgroundsFeatureSettings PersonalCustomVirtualBackgrounds { get; init; } = PersonalCustomVirtualBackgroundsFeatureSettings.CreateDefault();
    public PrivateFileStorageFeatureSettings PrivateFileStorage { get; init; } = PrivateFileStorageFeatureSettings.CreateDefault();
    public RecordingsFeatureSettings Recording { get; init; } = RecordingsFeatureSettings.CreateDefault();
    public RoutingFeatureSettings Routing { get; init; } = RoutingFeatureSettings.CreateDefault();
    public ServiceMenuFeatureSettings ServiceMenu { get; init; } = ServiceMenuFeatureSettings.CreateDefault();
    public SimultaneousTranslationFeatureSettings SimultaneousTranslation { get; set; } = SimultaneousTranslationFeatureSettings.CreateDefault();
    /// <summary>
    /// Settable after construction. Default stores an instance with EnableIncomingCalls set to
    /// true.
    /// </summary>
    public SipFeatureSettings Sip { get; set; } = SipFeatureSettings.CreateDefault();
    public StreamFeatureSettings Stream { get; init; } = StreamFeatureSettings.CreateDefault();
    public TranscribingFeatureSettings Transcribing { get; init; } = TranscribingFeatureSettings.CreateDefault();
    public WhiteboardFeatureSettings Whiteboard { get; init; } = WhiteboardFeatureSettings.CreateDefault();
    public NeuralNetworkVirtualBackgroundsFeatureSettings NeuralNetworkVirtualBackgrounds { get; init; } = NeuralNetworkVirtualBackgroundsFeatureSettings.CreateDefault();
    public BeautificationFeatureSettings Beautification { get; init; } = BeautificationFeatureSettings.CreateDefault();
    public UserAttributesFeatureSettings UserAttributes { get; init; } = UserAttributesFeatureSettings.CreateDefault();
    public FederationsFeatureSettings Federations { get; init; } = FederationsFeatureSettings.CreateDefault();
    public PresentationsFeatureSettings Presentations { get; init; } = PresentationsFeatureSettings.CreateDefault();
    public TimerFeatureSettings Timer { get; init; } = TimerFeatureSettings.CreateDefault();
    /// <summary>
    /// The default is unavailable but enabled, and MaxDetectionsCount starts null.
    /// </summary>
    public DeepFakeDetectorFeatureSettings DeepFakeDetector { get; init; } = DeepFakeDetectorFeatureSettings.CreateDefault();
    public ClientsTelemetryFeatureSettings ClientsTelemetry { get; init; } = ClientsTelemetryFeatureSettings.CreateDefault();
    public SoundpadFeatureSettings Soundpad { get; init; } = SoundpadFeatureSettings.CreateDefault();
    /// <summary>
    /// The default is unavailable and disabled with a null PublishUrl, so IsConfigured and both
    /// AllowsSending overloads return false.
    /// </summary>
    public DlpFeatureSettings Dlp { get; init; } = DlpFeatureSettings.CreateDefault();
    public MediaExportersFeature MediaExporters { get; init; } = MediaExportersFeature.CreateDefault();
    public OnboardingFeatureSettings Onboarding { get; init; } = OnboardingFeatureSettings.CreateDefault();
    public SurveysFeatureSettings Surveys { get; init; } = SurveysFeatureSettings.CreateDefault();
    public AgendaFeatureSettings Agenda { get; init; } = AgendaFeatureSettings.CreateDefault();
    public MobilePushFeatureSettings MobilePush { get; init; } = MobilePushFeatureSettings.CreateDefault();
    public StreamRecognitionFeatureSettings StreamRecognition { get; init; } = StreamRecognitionFeatureSettings.CreateDefault();
    public WebhooksFeatureSettings Webhooks { get; init; } = WebhooksFeatureSettings.CreateDefault();
    public TopicsFeatureSettings Topics { get; init; } = TopicsFeatureSettings.CreateDefault();
    public GuestAccessFeatureSettings GuestAccess { get; init; } = GuestAccessFeatureSettings.CreateDefault();
    public ExternalUploadFilesFeatureSettings ExternalUploadFiles { get; init; } = ExternalUploadFilesFeatureSettings.CreateDefault();
    public UsersGroupsFeatureSettings UsersGroups { get; init; } = UsersGroupsFeatureSettings.CreateDefault();
    public PersonalDataPolicyFeatureSettings PersonalDataPolicy { get; init; } = PersonalDataPolicyFeatureSettings.CreateDefault();
    /// <summary>
    /// Like the other init-only features, this can be replaced only while the object is being
    /// created.
    /// </summary>
    public AnonymousAccessExpiresNotificationFeatureSettings AnonymousAccessExpiresNotification { get; init; } = AnonymousAccessExpiresNotificationFeatureSettings.CreateDefault();
}

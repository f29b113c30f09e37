/*
 * Collects every per-feature options object a domain stores, plus who last changed them and when.
 * Each feature property starts from that feature's CreateDefault, so a new instance holds a
 * non-null options object for every feature. An instance filled through the parameterless
 * constructor, as a deserializer does, keeps those defaults for any feature the data omits. Each
 * options type here is the half that a matching settings type, such as DlpFeatureSettings, reads
 * in Create(limit, options) and produces in CreateOptions. Apart from Modified and ModifiedBy,
 * every property is the options object for a single feature.
 */
using TelnoVik.Talk.Common.Compare;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class DomainFeatureOptions
{
    /// <summary>
    /// Only this timestamp carries NonComparableProperty; ModifiedBy and all the feature properties
    /// do not.
    /// </summary>
    [NonComparableProperty]
    public DateTime? Modified { get; set; }

    /// <summary>
    /// The setter is public, whereas DomainFeatures changes its ModifiedBy only through
    /// SetModifyBy.
    /// </summary>
    public string ModifiedBy { get; set; }

    /// <summary>
    /// Same as new(): every feature property then holds its own default options.
    /// </summary>
    public static DomainFeatureOptions CreateDefault() => new();

    /// <summary>
    /// Each initializer runs for every new instance and calls CreateDefault again each time; every
    /// feature property below follows this pattern.
    /// </summary>
    public ActivityMetricsFeatureOptions ActivityMetrics { get; set; } = ActivityMetricsFeatureOptions.CreateDefault();
    public AiAssistantFeatureOptions AiAssistant { get; set; } = AiAssistantFeatureOptions.CreateDefault();
    public ApplicationFeatureOptions Applications { get; set; } = ApplicationFeatureOptions.CreateDefault();
    public BillingFeatureOptions Billing { get; set; } = BillingFeatureOptions.CreateDefault();
    public CalendarFeatureOptions Calendars { get; set; } = CalendarFeatureOptions.CreateDefault();
    public ChangeDomainNameFeatureOptions ChangeDomainName { get; set; } = ChangeDomainNameFeatureOptions.CreateDefault();
    public ChatFeatureOptions Chat { get; set; } = ChatFeatureOptions.CreateDefault();
    public CiscoJabberExternalMeetingFeatureOptions CiscoJabberExternalMeeting { get; set; } = CiscoJabberExternalMeetingFeatureOptions.CreateDefault();
    public ConferenceHistoryFeatureOptions ConferenceHistory { get; set; } = ConferenceHistoryFeatureOptions.CreateDefault();
    public ConferencingFeatureOptions Conferencing { get; set; } = ConferencingFeatureOptions.CreateDefault();
    public CorpTelephonyFeatureOptions CorpTelephony { get; set; } = CorpTelephonyFeatureOptions.CreateDefault();
    /// <summary>
    /// The default is disabled, and DesktopMcpFeatureSettings.Create(limit, options) copies that
    /// flag as its enabled value.
    /// </summary>
    public DesktopMcpFeatureOptions DesktopMcp { get; set; } = DesktopMcpFeatureOptions.CreateDefault();
    public DomainReportFeatureOptions DomainReport { get; set; } = DomainReportFeatureOptions.CreateDefault();
    public KioskFeatureOptions Kiosk { get; set; } = KioskFeatureOptions.CreateDefault();
    public MessengerFeatureOptions Messenger { get; set; } = MessengerFeatureOptions.CreateDefault();
    public NativeMobileConferencingFeatureOptions NativeMobileConferencing { get; set; } = NativeMobileConferencingFeatureOptions.CreateDefault();
    public NativeMobileChatsFeatureOptions NativeMobileChats { get; set; } = NativeMobileChatsFeatureOptions.CreateDefault();
    public NotesFeatureOptions Notes { get; set; } = NotesFeatureOptions.CreateDefault();
    public PersonalCustomVirtualBackgroundsFeatureOptions PersonalCustomVirtualBackgrounds { get; set; } = PersonalCustomVirtualBackgroundsFeatureOptions.CreateDefault();
    public PrivateFileStorageFeatureOptions PrivateFileStorage { get; set; } = PrivateFileStorageFeatureOptions.CreateDefault();
    public RecordingsFeatureOptions Recording { get; set; } = RecordingsFeatureOptions.CreateDefault();
    public RoutingFeatureOptions Routing { get; set; } = RoutingFeatureOptions.CreateDefault();
    public ServiceMenuFeatureOptions ServiceMenu { get; set; } = ServiceMenuFeatureOptions.CreateDefault();
    public SimultaneousTranslationFeatureOptions SimultaneousTranslation { get; set; } = SimultaneousTranslationFeatureOptions.CreateDefault();
    public SipFeatureOptions Sip { get; set; } = SipFeatureOptions.CreateDefault();
    public TranscribingFeatureOptions Transcribing { get; set; } = TranscribingFeatureOptions.CreateDefault();
    public WhiteboardFeatureOptions Whiteboard { get; set; } = WhiteboardFeatureOptions.CreateDefault();
    public NeuralNetworkVirtualBackgroundsFeatureOptions NeuralNetworkVirtualBackgrounds { get; set; } = NeuralNetworkVirtualBackgroundsFeatureOptions.CreateDefault();
    public UserAttributesFeatureOptions UserAttributes { get; set; } = UserAttributesFeatureOptions.CreateDefault();
    public FederationsFeatureOptions Federations { get; set; } = FederationsFeatureOptions.CreateDefault();
    public PresentationsFeatureOptions Presentations { get; set; } = PresentationsFeatureOptions.CreateDefault();
    public TimerFeatureOptions Timer { get; set; } = TimerFeatureOptions.CreateDefault();
    /// <summary>
    /// The default is disabled with S3 storage. DeepFakeDetectorFeatureSettings.CreateDefault uses
    /// enabled true instead, so settings rebuilt from these default options come out disabled.
    /// </summary>
    public DeepFakeDetectorFeatureOptions DeepFakeDetector { get; set; } = DeepFakeDetectorFeatureOptions.CreateDefault();
    public ClientsTelemetryFeatureOptions ClientsTelemetry { get; set; } = ClientsTelemetryFeatureOptions.CreateDefault();
    /// <summary>
    /// The default comes from the short constructor, so PublishUrl stays null. DlpFeatureSettings
    /// created from it through Create(limit, options) then reports IsConfigured as false for any
    /// limit.
    /// </summary>
    public DlpFeatureOptions Dlp { get; set; } = DlpFeatureOptions.CreateDefault();
    public MediaExportersFeatureOptions MediaExporters { get; set; } = MediaExportersFeatureOptions.CreateDefault();
    public SurveysFeatureOptions Surveys { get; set; } = SurveysFeatureOptions.CreateDefault();
    public SoundpadFeatureOptions Soundpad { get; set; } = SoundpadFeatureOptions.CreateDefault();
    public OnboardingFeatureOptions Onboarding { get; set; } = OnboardingFeatureOptions.CreateDefault();
    public BeautificationFeatureOptions Beautification { get; set; } = BeautificationFeatureOptions.CreateDefault();
    public AgendaFeatureOptions Agenda { get; set; } = AgendaFeatureOptions.CreateDefault();
    public StreamRecognitionFeatureOptions StreamRecognition { get; set; } = StreamRecognitionFeatureOptions.CreateDefault();
    public WebhooksFeatureOptions Webhooks { get; set; } = WebhooksFeatureOptions.CreateDefault();
    public WebinarFeatureOptions Webinar { get; set; } = WebinarFeatureOptions.CreateDefault();
    public BroadcastFeatureOptions Broadcast { get; set; } = BroadcastFeatureOptions.CreateDefault();
    public StreamFeatureOptions Stream { get; set; } = StreamFeatureOptions.CreateDefault();
    public MobilePushFeatureOptions MobilePush { get; set; } = MobilePushFeatureOptions.CreateDefault();
    public TopicsFeatureOptions Topics { get; set; } = TopicsFeatureOptions.CreateDefault();
    public GuestAccessFeatureOptions GuestAccess { get; set; } = GuestAccessFeatureOptions.CreateDefault();
    public ExternalUploadFilesFeatureOptions ExternalUploadFiles { get; set; } = ExternalUploadFilesFeatureOptions.CreateDefault();
    /// <summary>
    /// This is the only feature property here that is init-only. It can be replaced in an object
    /// initializer or during construction-time deserialization, but not reassigned afterward.
    /// </summary>
    public UsersGroupsFeatureOptions UsersGroups { get; init; } = UsersGroupsFeatureOptions.CreateDefault();
    public PersonalDataPolicyFeatureOptions PersonalDataPolicy { get; set; } = PersonalDataPolicyFeatureOptions.CreateDefault();
    /// <summary>
    /// CustomAiFeatureSettings.Create(limit, options) reads both the enabled and the scenarios flag
    /// from this object.
    /// </summary>
    public CustomAiFeatureOptions CustomAi { get; set; } = CustomAiFeatureOptions.CreateDefault();
    public AnonymousAccessExpiresNotificationFeatureOptions AnonymousAccessExpiresNotification { get; set; } = AnonymousAccessExpiresNotificationFeatureOptions.CreateDefault();
}

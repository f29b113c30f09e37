/*
 * Holds the per-feature limits of a tariff, the object that Tariff.FeatureLimits points to, with
 * one property per feature. Each feature's settings are read through its own property and then
 * through that object's flags and counts. Every property has its own class from the FeatureLimits
 * namespace, so no two properties share a type. An instance is built in one of two ways: empty
 * through the parameterless constructor and then filled by a serializer through the public
 * setters, or in one call through the 49-argument constructor. Six properties have no constructor
 * parameter: Webinar, Broadcast, Stream, DesktopMcp, UsersGroups and
 * AnonymousAccessExpiresNotification. They keep their default value unless something assigns them
 * after construction.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.Domain
{
    /// <summary>
    /// A plain mutable holder with no validation: a null argument or setter value is stored as is.
    /// </summary>
    public class DomainFeatureLimits
    {
        //For serializer
        public DomainFeatureLimits()
        {
        }

        /// <summary>
        /// Only copies each argument into the property of the same name. Each of the 49 parameters
        /// has its own type, so a positional call that swaps two arguments fails to compile instead
        /// of mixing features up. The parameter order matches neither the property order nor the
        /// alphabet, so callers that pass arguments by position must follow this list exactly. A
        /// new feature needs a property, a parameter and an assignment here; without them, the new
        /// property stays at its default when this constructor is used.
        /// </summary>
        public DomainFeatureLimits(AiAssistantFeatureLimit aiAssistant,
                                   ServiceMenuFeatureLimit serviceMenu,
                                   CalendarsFeatureLimit calendars,
                                   KioskFeatureLimit kiosk,
                                   SipFeatureLimit sip,
                                   RecordingFeatureLimit recording,
                                   ConferencingFeatureLimit conferencing,
                                   RoutingFeatureLimit routing,
                                   TranscribingFeatureLimit transcribing,
                                   ApplicationsFeatureLimit applications,
                                   PrivateFileStorageFeatureLimit privateFileStorage,
                                   MessengerFeatureLimit messenger,
                                   BillingFeatureLimit billing,
                                   SimultaneousTranslationFeatureLimit simultaneousTranslation,
                                   WhiteboardFeatureLimit whiteboard,
                                   NotesFeatureLimit notes,
                                   CorpTelephonyFeatureLimit corpTelephony, ChangeDomainNameFeatureLimit changeDomainName,
                                   DomainReportFeatureLimit domainReport, 
                                   PersonalCustomVirtualBackgroundsFeatureLimit personalCustomVirtualBackgrounds, 
                                   NativeMobileConferencingFeatureLimit nativeMobileConferencing, 
                                   NativeMobileChatsFeatureLimit nativeMobileChats, 
                                   ChatFeatureLimit chat,
                                   ActivityMetricsFeatureLimit activityMetrics,
                                   NeuralNetworkVirtualBackgroundsFeatureLimit neuralNetworkVirtualBackgrounds, 
                                   CiscoJabberExternalMeetingFeatureLimit ciscoJabberExternalMeeting, 
                                   UserAttributesFeatureLimit userAttributes, FederationsFeatureLimit federations,
                                   PresentationsFeatureLimit presentations,
                                   TimerFeatureLimit timer,
                                   DeepFakeDetectorFeatureLimit deepFakeDetector,
                                   ClientsTelemetryFeatureLimit clientsTelemetry,
                                   ConferenceHistoryFeatureLimit conferenceHistory,
                                   DlpFeatureLimit dlp, MediaExportersFeatureLimit mediaExporters, 
                                   SurveysFeatureLimit surveys, SoundpadFeatureLimit soundpad, 
                                   OnboardingFeatureLimit onboarding,
                                   BeautificationFeatureLimit beautification,
                                   AgendaFeatureLimit agenda,
                                   StreamRecognitionFeatureLimit streamRecognition,
                                   MobilePushFeatureLimit mobilePush,
                                   TopicsFeatureLimit topics,
                                   WebhooksFeatureLimit webhooks,
                                   GuestAccessFeatureLimit guestAccess,
                                   ExternalUploadFilesFeatureLimit externalUploadFiles,
                                   CustomAiFeatureLimit customAi,
                                   GroupingFeatureLimit grouping,
                                   PersonalDataPolicyFeatureLimit personalDataPolicy)
        {
            // No assignment reads another property, so the order of these statements does not
            // matter.
            AiAssistant = aiAssistant;
            ServiceMenu = serviceMenu;
            Calendars = calendars;
            Kiosk = kiosk;
            Sip = sip;
            Recording = recording;
            Conferencing = conferencing;
            Routing = routing;
            Transcribing = transcribing;
            Applications = applications;
            PrivateFileStorage = privateFileStorage;
            Messenger = messenger;
            Billing = billing;
            SimultaneousTranslation = simultaneousTranslation;
            Whiteboard = whiteboard;
            Notes = notes;
            CorpTelephony = corpTelephony;
            ChangeDomainName = changeDomainName;
            DomainReport = domainReport;
            PersonalCustomVirtualBackgrounds = personalCustomVirtualBackgrounds;
            NativeMobileConferencing = nativeMobileConferencing;
            NativeMobileChats = nativeMobileChats;
            Chat = chat;
            ActivityMetrics = activityMetrics;
            NeuralNetworkVirtualBackgrounds = neuralNetworkVirtualBackgrounds;
            CiscoJabberExternalMeeting = ciscoJabberExternalMeeting;
            UserAttributes = userAttributes;
            Federations = federations;
            Presentations = presentations;
            Timer = timer;
            DeepFakeDetector = deepFakeDetector;
            ClientsTelemetry = clientsTelemetry;
            ConferenceHistory = conferenceHistory;
            Dlp = dlp;
            MediaExporters = mediaExporters;
            Surveys = surveys;
            Soundpad = soundpad;
            Onboarding = onboarding;
            Beautification = beautification;
            Agenda = agenda;
            StreamRecognition = streamRecognition;
            MobilePush = mobilePush;
            Topics = topics;
            Webhooks = webhooks;
            GuestAccess = guestAccess;
            ExternalUploadFiles = externalUploadFiles;
            CustomAi = customAi;
            Grouping = grouping;
            PersonalDataPolicy = personalDataPolicy;
        }

        /// <summary>
        /// Every setter is public, which lets a serializer fill an instance made by the
        /// parameterless constructor. The same setters also let any caller replace one feature's
        /// limit after construction.
        /// </summary>
        public ActivityMetricsFeatureLimit ActivityMetrics { get; set; }

        public AiAssistantFeatureLimit AiAssistant { get; set; }

        public ApplicationsFeatureLimit Applications { get; set; }

        public BillingFeatureLimit Billing { get; set; }

        public CalendarsFeatureLimit Calendars { get; set; }

        public ChangeDomainNameFeatureLimit ChangeDomainName { get; set; }

        public ChatFeatureLimit Chat { get; set; }
        
        public CiscoJabberExternalMeetingFeatureLimit CiscoJabberExternalMeeting { get; set; }
        
        public ConferenceHistoryFeatureLimit ConferenceHistory { get; set; }
        
        public ConferencingFeatureLimit Conferencing { get; set; }

        public CorpTelephonyFeatureLimit CorpTelephony { get; set; }

        public DomainReportFeatureLimit DomainReport { get; set; }

        public KioskFeatureLimit Kiosk { get; set; }

        public MessengerFeatureLimit Messenger { get; set; }

        public NativeMobileConferencingFeatureLimit NativeMobileConferencing { get; set; }

        public NativeMobileChatsFeatureLimit NativeMobileChats { get; set; }

        public NotesFeatureLimit Notes { get; set; }

        public PersonalCustomVirtualBackgroundsFeatureLimit PersonalCustomVirtualBackgrounds { get; set; }

        public PrivateFileStorageFeatureLimit PrivateFileStorage { get; set; }

        public RecordingFeatureLimit Recording { get; set; }

        public RoutingFeatureLimit Routing { get; set; }

        public ServiceMenuFeatureLimit ServiceMenu { get; set; }

        public SimultaneousTranslationFeatureLimit SimultaneousTranslation { get; set; }

        public SipFeatureLimit Sip { get; set; }

        /// <summary>
        /// TranscribingFeatureLimit.CreateDefault turns summarization on while leaving the feature
        /// unavailable, so that default reports Available false but SummarizationAvailable true.
        /// </summary>
        public TranscribingFeatureLimit Transcribing { get; set; }

        /// <summary>
        /// WhiteboardFeatureLimit.CreateDefault leaves its LicenseCount at default(NumberLimit),
        /// which every NumberLimit operator treats exactly like NumberLimit.Zero.
        /// </summary>
        public WhiteboardFeatureLimit Whiteboard { get; set; }

        public NeuralNetworkVirtualBackgroundsFeatureLimit NeuralNetworkVirtualBackgrounds { get; set; }

        /// <summary>
        /// UserAttributesFeatureLimit.CreateDefault reports this feature as available, as
        /// WhiteboardFeatureLimit's default does; the Topics, Transcribing, Webhooks and Webinar
        /// defaults do not.
        /// </summary>
        public UserAttributesFeatureLimit UserAttributes { get; set; }

        public FederationsFeatureLimit Federations { get; set; }

        /// <summary>
        /// This is separate from the Presentations object nested inside Webinar. Nothing in this
        /// class links the two, so changing one leaves the other as it was.
        /// </summary>
        public PresentationsFeatureLimit Presentations { get; set; }

        public TimerFeatureLimit Timer { get; set; }

        public DeepFakeDetectorFeatureLimit DeepFakeDetector { get; set; }

        public ClientsTelemetryFeatureLimit ClientsTelemetry { get; set; }

        public DlpFeatureLimit Dlp { get; set; }

        public MediaExportersFeatureLimit MediaExporters { get; set; }

        public SurveysFeatureLimit Surveys { get; set; }

        public SoundpadFeatureLimit Soundpad { get; set; }

        public OnboardingFeatureLimit Onboarding { get; set; }

        public BeautificationFeatureLimit Beautification { get; set; }

        public AgendaFeatureLimit Agenda { get; set; }

        public StreamRecognitionFeatureLimit StreamRecognition { get; set; }

        /// <summary>
        /// WebhooksCount is a NumberLimit; the CreateDefault value is a limited count of 5 with the
        /// feature unavailable.
        /// </summary>
        public WebhooksFeatureLimit Webhooks { get; set; }

        /// <summary>
        /// WebinarFeatureLimit is a class, so this property is null after either constructor until
        /// it is assigned. Code reading Webinar's flags has to allow for that.
        /// </summary>
        public WebinarFeatureLimit Webinar { get; set; }

        public BroadcastFeatureLimit Broadcast { get; set; }

        public StreamFeatureLimit Stream { get; set; }

        public DesktopMcpFeatureLimit DesktopMcp { get; set; }

        public UsersGroupsFeatureLimit UsersGroups { get; set; }

        public AnonymousAccessExpiresNotificationFeatureLimit AnonymousAccessExpiresNotification { get; set; }

        public MobilePushFeatureLimit MobilePush { get; set; }

        /// <summary>
        /// The Topics default turns off both the feature and topic suggestions.
        /// </summary>
        public TopicsFeatureLimit Topics { get; set; }

        public GuestAccessFeatureLimit GuestAccess { get; set; }

        public ExternalUploadFilesFeatureLimit ExternalUploadFiles { get; set; }

        public CustomAiFeatureLimit CustomAi { get; set; }

        public GroupingFeatureLimit Grouping { get; set; }

        public PersonalDataPolicyFeatureLimit PersonalDataPolicy { get; set; }
    }
}

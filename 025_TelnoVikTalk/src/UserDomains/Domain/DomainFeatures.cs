/*
 * Gathers one settings object per domain feature into a single aggregate, along with who last
 * changed it and when. An instance comes from one of three paths. The public constructor takes
 * explicit settings. CreateDefaultFeatureState runs the internal parameterless constructor, so
 * every feature comes from its own type's CreateDefault. Default configures several features by
 * hand, takes defaults for the rest, and then calls the public constructor. FeatureIdentifier
 * reads these properties by FeatureType, and SetModifyBy stamps Modified and ModifiedBy after a
 * change.
 */
using System;
using JetBrains.Annotations;
using TelnoVik.Talk.Common.Compare;
using TelnoVik.Talk.UserDomains.Configuration.Calendar;

namespace TelnoVik.Talk.UserDomains.Domain
{
    /// <summary>
    /// Most properties have private setters, so after construction a feature is normally changed in
    /// place through its own settings object, for example with FeatureSettings.Modify or
    /// SystemModify, rather than replaced. Modified and ModifiedBy change only through SetModifyBy.
    /// </summary>
    public class DomainFeatures
    {
        /// <summary>
        /// Each argument is assigned to its matching property with no null check. A null argument
        /// therefore leaves that feature null: FeatureIdentifier.FindInFeatures then returns null
        /// for it and IsEnabledInDomain reports false. Every parameter has a different settings
        /// type, so passing two of them in the wrong order fails to compile instead of silently
        /// mixing features up.
        /// </summary>
        public DomainFeatures(
            ServiceMenuFeatureSettings serviceMenu,
            CalendarFeatureSettings calendars,
            KioskFeatureSettings kiosk,
            SipFeatureSettings sip,
            RecordingsFeatureSettings recording,
            ConferencingFeatureSettings conferencing,
            RoutingFeatureSettings routing,
            TranscribingFeatureSettings transcribing,
            ApplicationFeatureSettings applications,
            StreamFeatureSettings stream,
            PrivateFileStorageFeatureSettings privateFileStorage,
            MessengerFeatureSettings messenger,
            BillingFeatureSettings billing,
            SimultaneousTranslationFeatureSettings simultaneousTranslation,
            WhiteboardFeatureSettings whiteboard,
            NotesFeatureSettings notes,
            CorpTelephonyFeatureSettings corpTelephony,
            ChangeDomainNameFeatureSettings changeDomainName,
            DomainReportFeatureSettings domainReport,
            PersonalCustomVirtualBackgroundsFeatureSettings personalCustomVirtualBackgrounds,
            NativeMobileConferencingFeatureSettings nativeMobileConferencing,
            ChatFeatureSettings chat,
            ActivityMetricsFeatureSettings activityMetrics,
            NeuralNetworkVirtualBackgroundsFeatureSettings neuralNetworkVirtualBackgrounds,
            CiscoJabberExternalMeetingFeatureSettings ciscoJabberExternalMeeting,
            UserAttributesFeatureSettings userAttributes,
            FederationsFeatureSettings federations,
            PresentationsFeatureSettings presentations,
            TimerFeatureSettings timer,
            DeepFakeDetectorFeatureSettings deepFakeDetector,
            ClientsTelemetryFeatureSettings clientsTelemetry)
        {
            ServiceMenu = serviceMenu;
            Calendars = calendars;
            Kiosk = kiosk;
            Sip = sip;
            Recording = recording;
            Conferencing = conferencing;
            Routing = routing;
            Transcribing = transcribing;
            Chat = chat;
            ActivityMetrics = activityMetrics;
            Applications = applications;
            Stream = stream;
            PrivateFileStorage = privateFileStorage;
            Messenger = messenger;
            Billing = billing;
            // ConferenceHistory has no constructor parameter. Both constructors fill it from
            // ConferenceHistoryFeatureSettings.CreateDefault(), and no other member of this class
            // assigns it.
            ConferenceHistory = ConferenceHistoryFeatureSettings.CreateDefault();
            Notes = notes;
            SimultaneousTranslation = simultaneousTranslation;
            Whiteboard = whiteboard;
            CorpTelephony = corpTelephony;
            ChangeDomainName = changeDomainName;
            DomainReport = domainReport;
            PersonalCustomVirtualBackgrounds = personalCustomVirtualBackgrounds;
            NativeMobileConferencing = nativeMobileConferencing;
            NeuralNetworkVirtualBackgrounds = neuralNetworkVirtualBackgrounds;
            CiscoJabberExternalMeeting = ciscoJabberExternalMeeting;
            UserAttributes = userAttributes;
            Federations = federations;
            Presentations = presentations;
            Timer = timer;
            DeepFakeDetector = deepFakeDetector;
            ClientsTelemetry = clientsTelemetry;
        }

        /// <summary>
        /// UsedImplicitly tells JetBrains analyzers that this constructor is reached without a
        /// visible call, so it is not reported as unused; CreateDefaultFeatureState also calls it.
        /// A new feature property needs a line here as well as an assignment in the public
        /// constructor, otherwise instances built this way leave that property null. Modified and
        /// ModifiedBy stay null here until SetModifyBy runs.
        /// </summary>
        [UsedImplicitly]
        internal DomainFeatures()
        {
            ServiceMenu = ServiceMenuFeatureSettings.CreateDefault();
            Calendars = CalendarFeatureSettings.CreateDefault();
            Kiosk = KioskFeatureSettings.CreateDefault();
            Sip = SipFeatureSettings.CreateDefault();
            Recording = RecordingsFeatureSettings.CreateDefault();
            Conferencing = ConferencingFeatureSettings.CreateDefault();
            Routing = RoutingFeatureSettings.CreateDefault();
            Transcribing = TranscribingFeatureSettings.CreateDefault();
            Chat = ChatFeatureSettings.CreateDefault();
            Applications = ApplicationFeatureSettings.CreateDefault();
            Stream = StreamFeatureSettings.CreateDefault();
            PrivateFileStorage = PrivateFileStorageFeatureSettings.CreateDefault();
            Messenger = MessengerFeatureSettings.CreateDefault();
            Billing = BillingFeatureSettings.CreateDefault();
            Whiteboard = WhiteboardFeatureSettings.CreateDefault();
            ConferenceHistory = ConferenceHistoryFeatureSettings.CreateDefault();
            Notes = NotesFeatureSettings.CreateDefault();
            SimultaneousTranslation = SimultaneousTranslationFeatureSettings.CreateDefault();
            CorpTelephony = CorpTelephonyFeatureSettings.CreateDefault();
            ChangeDomainName = ChangeDomainNameFeatureSettings.CreateDefault();
            DomainReport = DomainReportFeatureSettings.CreateDefault();
            PersonalCustomVirtualBackgrounds = PersonalCustomVirtualBackgroundsFeatureSettings.CreateDefault();
            NativeMobileConferencing = NativeMobileConferencingFeatureSettings.CreateDefault();
            ActivityMetrics = ActivityMetricsFeatureSettings.CreateDefault();
            NeuralNetworkVirtualBackgrounds = NeuralNetworkVirtualBackgroundsFeatureSettings.CreateDefault();
            CiscoJabberExternalMeeting = CiscoJabberExternalMeetingFeatureSettings.CreateDefault();
            UserAttributes = UserAttributesFeatureSettings.CreateDefault();
            Federations = FederationsFeatureSettings.CreateDefault();
            Presentations = PresentationsFeatureSettings.CreateDefault();
            Timer = TimerFeatureSettings.CreateDefault();
            DeepFakeDetector = DeepFakeDetectorFeatureSettings.CreateDefault();
            ClientsTelemetry = ClientsTelemetryFeatureSettings.CreateDefault();
        }

        public ActivityMetricsFeatureSettings ActivityMetrics { get; private set; }

        public ApplicationFeatureSettings Applications { get; private set; }

        public BillingFeatureSettings Billing { get; private set; }

        public CalendarFeatureSettings Calendars { get; private set; }

        public ChangeDomainNameFeatureSettings ChangeDomainName { get; private set; }

        public ChatFeatureSettings Chat { get; private set; }

        /// <summary>
        /// Unlike most features, this property has a public setter, so any caller can swap the
        /// whole settings object instead of only changing it in place.
        /// </summary>
        public CiscoJabberExternalMeetingFeatureSettings CiscoJabberExternalMeeting { get; set; }

        public ConferenceHistoryFeatureSettings ConferenceHistory { get; private set; }

        public ConferencingFeatureSettings Conferencing { get; private set; }

        /// <summary>
        /// Public setter, as with CiscoJabberExternalMeeting, so the settings object can be
        /// replaced from outside the class.
        /// </summary>
        public CorpTelephonyFeatureSettings CorpTelephony { get; set; }

        public DomainReportFeatureSettings DomainReport { get; private set; }

        public KioskFeatureSettings Kiosk { get; private set; }

        public MessengerFeatureSettings Messenger { get; private set; }

        /// <summary>
        /// Null on every freshly built instance; only SetModifyBy assigns it.
        /// </summary>
        [NonComparableProperty]
        public DateTime? Modified { get; private set; }

        public string? ModifiedBy { get; private set; }

        public NativeMobileConferencingFeatureSettings NativeMobileConferencing { get; private set; }

        public NotesFeatureSettings Notes { get; private set; }

        public PersonalCustomVirtualBackgroundsFeatureSettings PersonalCustomVirtualBackgrounds { get; private set; }

        public PrivateFileStorageFeatureSettings PrivateFileStorage { get; private set; }

        public RecordingsFeatureSettings Recording { get; private set; }

        public RoutingFeatureSettings Routing { get; private set; }

        public ServiceMenuFeatureSettings ServiceMenu { get; private set; }

        /// <summary>
        /// Also publicly settable, so code holding a DomainFeatures can replace the translation
        /// settings wholesale.
        /// </summary>
        public SimultaneousTranslationFeatureSettings SimultaneousTranslation { get; set; }

        public SipFeatureSettings Sip { get; private set; }

        public StreamFeatureSettings Stream { get; private set; }

        public TranscribingFeatureSettings Transcribing { get; private set; }

        public WhiteboardFeatureSettings Whiteboard { get; private set; }

        public NeuralNetworkVirtualBackgroundsFeatureSettings NeuralNetworkVirtualBackgrounds { get; private set; }

        public UserAttributesFeatureSettings UserAttributes { get; private set; }

        public FederationsFeatureSettings Federations { get; private set; }

        public PresentationsFeatureSettings Presentations { get; private set; }

        public TimerFeatureSettings Timer { get; private set; }

        public DeepFakeDetectorFeatureSettings DeepFakeDetector { get; private set; }

        public ClientsTelemetryFeatureSettings ClientsTelemetry { get; private set; }

        /// <summary>
        /// Every feature, ConferenceHistory included, comes from its own type's CreateDefault by
        /// way of the internal constructor; nothing is tuned here, unlike in Default.
        /// </summary>
        public static DomainFeatures CreateDefaultFeatureState()
        {
            return new DomainFeatures();
        }

        /// <summary>
        /// Builds a preset in which the service menu, calendars, kiosk, SIP, recordings,
        /// conferencing, transcribing and applications are set up explicitly. Every other feature
        /// uses its CreateDefault, and the constructor adds ConferenceHistory from its default.
        /// Where this preset and CreateDefaultFeatureState can differ is limited to those
        /// hand-built features.
        /// </summary>
        public static DomainFeatures Default()
        {
            var serviceMenu = ServiceMenuFeatureSettings.Create(false, false);
            var calendars = CalendarFeatureSettings.Create(
                true,
                true,
                TalkCalendarIntegrationSettings.Create(),
                false,
                true);
            // IsEditable and EnableExternalCalendars are assigned after Create rather than passed
            // to it, so both end up true whatever Create set them to.
            calendars.IsEditable = true;
            calendars.EnableExternalCalendars = true;
            // Traced through KioskFeatureSettings.Create: a count of 1 and the two notification
            // flags as false pass straight through, the null unit list becomes a new empty list,
            // and the last four flags are false. The result holds the same values as
            // KioskFeatureSettings.CreateDefault().
            var kiosk = KioskFeatureSettings.Create(
                true,
                true,
                1,
                false,
                false,
                null,
                false,
                false,
                false,
                false);
            var sip = SipFeatureSettings.Create(
                true,
                true);
            // EnableIncomingCalls is switched on after Create, overwriting whatever value Create
            // gave it.
            sip.EnableIncomingCalls = true;
            var recording = RecordingsFeatureSettings.Create(
                true,
                true,
                120,
                2,
                null,
                true,
                true,
                null,
                false);
            // FeatureSettings.Active builds a new instance with Available and Enabled both true on
            // every read, so this argument shares no object with any other call's result.
            var conferencing = ConferencingFeatureSettings.Create(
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
                true);
            // From here on each feature takes its own CreateDefault, the same source
            // CreateDefaultFeatureState uses, so the two presets agree for these features.
            var routing = RoutingFeatureSettings.CreateDefault();
            var transcribing = TranscribingFeatureSettings.Create(
                true,
                true,
                false,
                null,
                null);
            // The rate limit object is built inline and handed to the applications settings
            // together with their two flags.
            var applications = ApplicationFeatureSettings.Create(
                true,
                true,
                ApplicationRateLimitSettings.Create(50, 1));
            var stream = StreamFeatureSettings.CreateDefault();
            var privateFileStorage = PrivateFileStorageFeatureSettings.CreateDefault();
            var messenger = MessengerFeatureSettings.CreateDefault();
            var billing = BillingFeatureSettings.CreateDefault();
            var simultaneousTranslation = SimultaneousTranslationFeatureSettings.CreateDefault();
            var whiteboard = WhiteboardFeatureSettings.CreateDefault();
            var notes = NotesFeatureSettings.CreateDefault();
            var corpTelephony = CorpTelephonyFeatureSettings.CreateDefault();
            var changeDomainName = ChangeDomainNameFeatureSettings.CreateDefault();
            var domainReport = DomainReportFeatureSettings.CreateDefault();
            var personalCustomVirtualBackgrounds = PersonalCustomVirtualBackgroundsFeatureSettings.CreateDefault();
            var nativeMobileConferencing = NativeMobileConferencingFeatureSettings.CreateDefault();
            var chat = ChatFeatureSettings.CreateDefault();
            var activityMetrics = ActivityMetricsFeatureSettings.CreateDefault();
            var neuralNetworkVirtualBackgrounds = NeuralNetworkVirtualBackgroundsFeatureSettings.CreateDefault();
            var ciscoJabberExternalMeeting = CiscoJabberExternalMeetingFeatureSettings.CreateDefault();
            var userAttributes = UserAttributesFeatureSettings.CreateDefault();
            var federations = FederationsFeatureSettings.CreateDefault();
            var presentations = PresentationsFeatureSettings.CreateDefault();
            var timer = TimerFeatureSettings.CreateDefault();
            var deepFakeDetector = DeepFakeDetectorFeatureSettings.CreateDefault();
            var clientsTelemetry = ClientsTelemetryFeatureSettings.CreateDefault();

            // The locals are passed in the public constructor's parameter order. ConferenceHistory
            // is not among them and gets its default inside the constructor.
            return new DomainFeatures(
                serviceMenu,
                calendars,
                kiosk,
                sip,
                recording,
                conferencing,
                routing,
                transcribing,
                applications,
                stream,
                privateFileStorage,
                messenger,
                billing,
                simultaneousTranslation,
                whiteboard,
                notes,
                corpTelephony,
                changeDomainName,
                domainReport,
                personalCustomVirtualBackgrounds,
                nativeMobileConferencing,
                chat,
                activityMetrics,
                neuralNetworkVirtualBackgrounds,
                ciscoJabberExternalMeeting,
                userAttributes,
                federations,
                presentations,
                timer,
                deepFakeDetector,
                clientsTelemetry);
        }

        /// <summary>
        /// Records who changed the features and when. With no timestamp it takes the current UTC
        /// time: SetModifyBy("u1") at 10:00 UTC stores ModifiedBy "u1" and Modified 10:00 UTC,
        /// while a supplied value is stored exactly as given. modifyById is not checked, so an
        /// empty id is stored unchanged.
        /// </summary>
        public void SetModifyBy(string modifyById, DateTime? modified = null)
        {
            ModifiedBy = modifyById;
            Modified = modified ?? DateTime.UtcNow;
        }
    }
}

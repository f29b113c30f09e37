/*
 * Builds a domain's effective feature set by pairing each feature's limit with the same feature's
 * option and passing both to that feature's Create factory. The one static method only reads its
 * two inputs and returns a new DomainFeatures. Broadcast and webinar settings are built first
 * because the stream factory takes them as inputs. Every other feature is built inline,
 * independent of the rest. Conference history is set through an object initializer instead of the
 * constructor.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.Billing;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class FeatureLimitsMerger
    {
        /// <summary>
        /// Both arguments must be non-null, because properties are read from each without any
        /// check. The constructor arguments below are positional, so a new feature's Create call
        /// must go at the position the DomainFeatures constructor declares for it. Its property
        /// must also exist on both DomainFeatureLimits and DomainFeatureOptions under the same
        /// name.
        /// </summary>
        public static DomainFeatures MergeLimitsAndSettings(DomainFeatureOptions featureOptions, DomainFeatureLimits featureLimits)
        {
            // Broadcast and webinar are merged into locals before stream so the stream factory
            // gets their finished settings. These two reach the result only through the stream
            // settings, not as separate constructor arguments.
            var broadcastFeatureSettings = BroadcastFeatureSettings.Create(featureLimits.Broadcast, featureOptions.Broadcast);
            var webinarFeatureSettings = WebinarFeatureSettings.Create(featureLimits.Webinar, featureOptions.Webinar);
            // This call must stay after the two lines above, since it consumes their results.
            var streamFeatureSettings = StreamFeatureSettings.Create(featureLimits.Stream, featureOptions.Stream, webinarFeatureSettings, broadcastFeatureSettings);
            // Every argument follows the same pattern: the limit and the option for one feature.
            // The property names are not always the singular feature name (for example Calendars,
            // Recording, Applications), so match them exactly when adding entries.
            return new DomainFeatures(
                ServiceMenuFeatureSettings.Create(featureLimits.ServiceMenu, featureOptions.ServiceMenu),
                CalendarFeatureSettings.Create(featureLimits.Calendars, featureOptions.Calendars),
                KioskFeatureSettings.Create(featureLimits.Kiosk, featureOptions.Kiosk),
                SipFeatureSettings.Create(featureLimits.Sip, featureOptions.Sip),
                RecordingsFeatureSettings.Create(featureLimits.Recording, featureOptions.Recording),
                ConferencingFeatureSettings.Create(featureLimits.Conferencing, featureOptions.Conferencing),
                RoutingFeatureSettings.Create(featureLimits.Routing, featureOptions.Routing),
                TranscribingFeatureSettings.Create(featureLimits.Transcribing, featureOptions.Transcribing),
                ApplicationFeatureSettings.Create(featureLimits.Applications, featureOptions.Applications),
                streamFeatureSettings,
                PrivateFileStorageFeatureSettings.Create(featureLimits.PrivateFileStorage, featureOptions.PrivateFileStorage),
                MessengerFeatureSettings.Create(featureLimits.Messenger, featureOptions.Messenger),
                BillingFeatureSettings.Create(featureLimits.Billing, featureOptions.Billing),
                SimultaneousTranslationFeatureSettings.Create(featureLimits.SimultaneousTranslation, featureOptions.SimultaneousTranslation),
                WhiteboardFeatureSettings.Create(featureLimits.Whiteboard, featureOptions.Whiteboard),
                NotesFeatureSettings.Create(featureLimits.Notes, featureOptions.Notes),
                CorpTelephonyFeatureSettings.Create(featureLimits.CorpTelephony, featureOptions.CorpTelephony),
                ChangeDomainNameFeatureSettings.Create(featureLimits.ChangeDomainName, featureOptions.ChangeDomainName),
                DomainReportFeatureSettings.Create(featureLimits.DomainReport, featureOptions.DomainReport),
                PersonalCustomVirtualBackgroundsFeatureSettings.Create(featureLimits.PersonalCustomVirtualBackgrounds, featureOptions.PersonalCustomVirtualBackgrounds),
                NativeMobileConferencingFeatureSettings.Create(featureLimits.NativeMobileConferencing, featureOptions.NativeMobileConferencing),
                NativeMobileChatsFeatureSettings.Create(featureLimits.NativeMobileChats, featureOptions.NativeMobileChats),
                ChatFeatureSettings.Create(featureLimits.Chat, featureOptions.Chat),
                ActivityMetricsFeatureSettings.Create(featureLimits.ActivityMetrics, featureOptions.ActivityMetrics),
                NeuralNetworkVirtualBackgroundsFeatureSettings.Create(featureLimits.NeuralNetworkVirtualBackgrounds, featureOptions.NeuralNetworkVirtualBackgrounds),
                CiscoJabberExternalMeetingFeatureSettings.Create(featureLimits.CiscoJabberExternalMeeting, featureOptions.CiscoJabberExternalMeeting),
                UserAttributesFeatureSettings.Create(featureLimits.UserAttributes, featureOptions.UserAttributes),
                FederationsFeatureSettings.Create(featureLimits.Federations, featureOptions.Federations),
                PresentationsFeatureSettings.Create(featureLimits.Presentations, featureOptions.Presentations),
                TimerFeatureSettings.Create(featureLimits.Timer, featureOptions.Timer),
                DeepFakeDetectorFeatureSettings.Create(featureLimits.DeepFakeDetector, featureOptions.DeepFakeDetector),
                ClientsTelemetryFeatureSettings.Create(featureLimits.ClientsTelemetry, featureOptions.ClientsTelemetry),
                MediaExportersFeature.Create(featureLimits.MediaExporters, featureOptions.MediaExporters),
                DlpFeatureSettings.Create(featureLimits.Dlp, featureOptions.Dlp),
                SurveysFeatureSettings.Create(featureLimits.Surveys, featureOptions.Surveys),
                SoundpadFeatureSettings.Create(featureLimits.Soundpad, featureOptions.Soundpad),
                OnboardingFeatureSettings.Create(featureLimits.Onboarding, featureOptions.Onboarding),
                BeautificationFeatureSettings.Create(featureLimits.Beautification, featureOptions.Beautification),
                AgendaFeatureSettings.Create(featureLimits.Agenda, featureOptions.Agenda),
                StreamRecognitionFeatureSettings.Create(featureLimits.StreamRecognition, featureOptions.StreamRecognition),
                WebhooksFeatureSettings.Create(featureLimits.Webhooks, featureOptions.Webhooks),
                MobilePushFeatureSettings.Create(featureLimits.MobilePush, featureOptions.MobilePush),
                TopicsFeatureSettings.Create(featureLimits.Topics, featureOptions.Topics),
                GuestAccessFeatureSettings.Create(featureLimits.GuestAccess, featureOptions.GuestAccess),
                ExternalUploadFilesFeatureSettings.Create(featureLimits.ExternalUploadFiles, featureOptions.ExternalUploadFiles),
                CustomAiFeatureSettings.Create(featureLimits.CustomAi, featureOptions.CustomAi),
                GroupingFeatureSettings.Create(featureLimits.Grouping, featureOptions.Grouping),
                PersonalDataPolicyFeatureSettings.Create(featureLimits.PersonalDataPolicy, featureOptions.PersonalDataPolicy),
                AiAssistantFeatureSettings.Create(featureLimits.AiAssistant, featureOptions.AiAssistant)
                )
            {
                // An object initializer runs after the constructor returns, so ConferenceHistory
                // is only set once the DomainFeatures instance already exists.
                ConferenceHistory = ConferenceHistoryFeatureSettings.Create(featureLimits.ConferenceHistory, featureOptions.ConferenceHistory)
            };
        }
    }
}

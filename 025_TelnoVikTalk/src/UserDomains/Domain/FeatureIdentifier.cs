/*
 * Extension methods that look up a domain's settings for a given FeatureType and decide whether
 * that feature is usable. FindInDomain passes the domain's Features to FindInFeatures, which maps
 * each listed FeatureType to one DomainFeatures property. IsEnabledInDomain builds on FindInDomain
 * and requires the result to be present, available and enabled.
 */
using System;

namespace TelnoVik.Talk.UserDomains.Domain
{
    public static class FeatureIdentifier
    {
        public static FeatureSettings? FindInDomain(this FeatureType featureType, UserDomain userDomain)
        {
            return FindInFeatures(featureType, userDomain.Features);
        }

        /// <summary>
        /// A null features object returns null before the switch runs, so missing features never
        /// throw here; a FeatureType with no case, by contrast, throws ArgumentOutOfRangeException.
        /// DomainFeatures properties without a case, such as UserAttributes and ConferenceHistory,
        /// cannot be reached through this method. A newly added feature needs its own case here to
        /// be looked up at all.
        /// </summary>
        public static FeatureSettings? FindInFeatures(this FeatureType featureType, DomainFeatures? features)
        {
            if (features == null)
                return null;

            return featureType switch
            {
                FeatureType.Kiosk => features.Kiosk,
                FeatureType.Calendars => features.Calendars,
                FeatureType.Recording => features.Recording,
                FeatureType.Sip => features.Sip,
                FeatureType.Stream => features.Stream,
                FeatureType.Conferencing => features.Conferencing,
                FeatureType.ServiceMenu => features.ServiceMenu,
                FeatureType.Transcribe => features.Transcribing,
                FeatureType.Chat => features.Chat,
                FeatureType.Applications => features.Applications,
                FeatureType.Routing => features.Routing,
                FeatureType.PrivateFileStorage => features.PrivateFileStorage,
                FeatureType.Messenger => features.Messenger,
                FeatureType.Billing => features.Billing,
                FeatureType.SimultaneousTranslation => features.SimultaneousTranslation,
                FeatureType.CorpTelephony => features.CorpTelephony,
                FeatureType.Whiteboard => features.Whiteboard,
                FeatureType.ChangeDomainName => features.ChangeDomainName,
                FeatureType.DomainReport => features.DomainReport,
                FeatureType.PersonalCustomVirtualBackgrounds => features.PersonalCustomVirtualBackgrounds,
                FeatureType.NativeMobileConferencing => features.NativeMobileConferencing,
                FeatureType.Note => features.Notes,
                FeatureType.ActivityMetrics => features.ActivityMetrics,
                FeatureType.NeuralNetworkVirtualBackgrounds => features.NeuralNetworkVirtualBackgrounds,
                FeatureType.CiscoJabberExternalMeeting => features.CiscoJabberExternalMeeting,
                FeatureType.Federations => features.Federations,
                FeatureType.Presentations => features.Presentations,
                FeatureType.Timer => features.Timer,
                FeatureType.DeepFakeDetector => features.DeepFakeDetector,
                FeatureType.ClientsTelemetry => features.ClientsTelemetry,
                _ => throw new ArgumentOutOfRangeException(nameof(featureType), featureType, null)
            };
        }

        /// <summary>
        /// Same test as FeatureSettings.IsActive, but it is also false when the features object or
        /// the looked-up feature is null. For example, Available true with Enabled false gives
        /// false. A FeatureType with no case still throws instead of returning false.
        /// </summary>
        public static bool IsEnabledInDomain(this FeatureType featureType, UserDomain userDomain)
        {
            var feature = featureType.FindInDomain(userDomain);
            return feature != null && feature.Available && feature.Enabled;
        }
    }
}

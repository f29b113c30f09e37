/*
 * Guards and mutators for a domain's feature settings. The public Ensure methods find a
 * FeatureSettings object in one of two ways: by FeatureType through
 * FeatureIdentifier.FindInDomain, or through a caller-supplied selector over domain.Features. They
 * then pass it, with a display name, to private checks that throw ForbiddenAccessException
 * carrying a "featureType" data entry. ApplyTariff works the other way: it writes a Tariff's flags
 * and limits into an existing DomainFeatures object in place. Of its sub-objects, it rebuilds only
 * the webinar and broadcast settings.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Billing.Tariffs.Domain;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Extensions
{
    public static class DomainFeaturesExtension
    {
        /// <summary>
        /// Checks availability before the enabled flag. A feature missing from the domain, or one
        /// unavailable in the tariff, therefore reports FeatureNotSupported even if it is also
        /// switched off.
        /// </summary>
        public static void EnsureFeatureEnabled(this UserDomain domain, FeatureType featureType)
        {
            var feature = FeatureIdentifier.FindInDomain(featureType, domain);

            // The enum name serves as the text in the error message and as the value of the
            // featureType data entry.
            var featureTypeString = featureType.ToString();

            EnsureFeatureAvailable(feature, featureTypeString);
            EnsureFeatureEnabled(feature, featureTypeString);
        }

        /// <summary>
        /// Runs the same two checks on settings taken from featureSelector applied to
        /// domain.Features, with the caller naming the feature. A selector that returns null fails
        /// as not available.
        /// </summary>
        public static void EnsureFeatureEnabled(this UserDomain domain, Func<DomainFeatures, Domain.FeatureSettings?> featureSelector, string featureType)
        {
            var feature = featureSelector(domain.Features);

            EnsureFeatureAvailable(feature, featureType);
            EnsureFeatureEnabled(feature, featureType);
        }

        /// <summary>
        /// Checks only the tariff side, so settings with Available true and Enabled false still
        /// pass.
        /// </summary>
        public static void EnsureFeatureAvailable(this UserDomain domain, FeatureType featureType)
        {
            var feature = FeatureIdentifier.FindInDomain(featureType, domain);
            EnsureFeatureAvailable(feature, featureType.ToString());
        }

        public static void EnsureFeatureAvailable(this UserDomain domain, Func<DomainFeatures, Domain.FeatureSettings?> featureSelector, string featureType)
        {
            var feature = featureSelector(domain.Features);
            EnsureFeatureAvailable(feature, featureType);
        }

        /// <summary>
        /// Missing settings also count as disabled. The error carries FeatureDisabled and is logged
        /// at Warning with featureType as the template argument.
        /// </summary>
        private static void EnsureFeatureEnabled(Domain.FeatureSettings? feature, string featureType)
        {
            if (feature == null || feature.Enabled == false)
                throw new ForbiddenAccessException(ErrorCode.Common.FeatureDisabled, new Dictionary<string, object> { { "featureType", featureType } }, $"Администратор отключил поддержку {featureType} в пространстве", LogLevel.Warning, "Администратор отключил поддержку {featureType} в пространстве", featureType);
        }

        /// <summary>
        /// Missing settings count as unsupported here. This error carries FeatureNotSupported, a
        /// different code from the disabled case, so the two causes stay distinguishable.
        /// </summary>
        private static void EnsureFeatureAvailable(Domain.FeatureSettings? feature, string featureType)
        {
            if (feature == null || feature.Available == false)
                throw new ForbiddenAccessException(ErrorCode.Common.FeatureNotSupported, new Dictionary<string, object> { { "featureType", featureType } }, $"В тарифе не поддерживаются {featureType}", LogLevel.Warning, "В тарифе не поддерживаются {featureType}", featureType);
        }

        /// <summary>
        /// Mutates domainFeatures in place. Sections reached through ?. are skipped when null.
        /// Calendars, Presentations, Transcribing, Chat, Federations, Timer and Messenger are
        /// dereferenced directly and must be non-null, or this throws NullReferenceException.
        /// </summary>
        public static void ApplyTariff(this DomainFeatures domainFeatures, Tariff tariff)
        {
            // When Conferencing exists it is always made available; the tariff decides only its
            // limits and which sub-features are switched on.
            if (domainFeatures.Conferencing != null)
            {
                domainFeatures.Conferencing.SetAvailable(true);
                domainFeatures.Conferencing.MaxAllConferencesUsersCount = tariff.Features.MaxAllConferencesUsersCount;
                domainFeatures.Conferencing.MaxConferenceUsersCount = tariff.Features.MaxConferenceUsersCount;
                domainFeatures.Conferencing.MaxConferencesCount = tariff.Features.MaxConferencesCount;
                domainFeatures.Conferencing.EnableCalls = tariff.Features.IncludeCalls;
                domainFeatures.Conferencing.EnableDomainBranding = tariff.Features.IncludeDomainBranding;
                domainFeatures.Conferencing.EnableMultiScreenSharing = tariff.Features.IncludeMultiScreenSharing;
                domainFeatures.Conferencing.EnableSessionHalls = tariff.Features.IncludeSessionHalls;
                domainFeatures.Conferencing.EnableAnonymousDisabling = tariff.Features.IncludeAnonymousDisabling;
                domainFeatures.Conferencing.EnablePolls = tariff.Features.IncludePolls;
                // Within conferencing, external streaming is the sub-feature whose availability
                // follows the tariff flag, and ExternalStreaming must be non-null at this point.
                domainFeatures.Conferencing.ExternalStreaming.SetAvailable(tariff.Features.IncludeExternalStreaming);
                domainFeatures.Conferencing.Enable4K = tariff.Features.Include4KConferencing;
                domainFeatures.Conferencing.Enable4KScreenSharing = tariff.Features.Include4KScreenSharing;
                domainFeatures.Conferencing.EnableRemoteControl = tariff.Features.IncludeRemoteControl;
            }
            // Recording is made available for every tariff. Its duration, thread count, local
            // duration and total size limits come from the tariff.
            domainFeatures.Recording?.SetAvailable(true);
            domainFeatures.Recording?.SetMaxDurationMinutes(tariff.Features.MaxRecordingDurationMinutes);
            domainFeatures.Recording?.SetMaxThreadCount(tariff.Features.MaxRecordingThreadCount);
            domainFeatures.Recording?.SetEnableCloudRecording(tariff.Features.IncludeCloudRecording);
            domainFeatures.Recording?.SetLocalRecordingMaxDurationMinutes(tariff.Features.LocalRecordingMaxDurationMinutes);
            domainFeatures.Recording?.SetEnableAutoMeetingRecording(tariff.Features.IncludeAutoMeetingRecording);
            domainFeatures.Recording?.SetMaxRecordingsSize(tariff.Features.MaxRecordingsSize);
            // IncludeSip drives both SIP availability and incoming calls, so the two always switch
            // together.
            domainFeatures.Sip?.SetAvailable(tariff.Features.IncludeSip);
            domainFeatures.Sip?.SetEnableIncomingCalls(tariff.Features.IncludeSip);
            // Calendar availability and external calendar support come from separate tariff flags,
            // so a tariff can include calendars without external ones.
            domainFeatures.Calendars.SetAvailable(tariff.Features.IncludeCalendar);
            domainFeatures.Calendars.SetEnableExternalCalendars(tariff.Features.IncludeExternalCalendars);
            domainFeatures.Presentations.SetAvailable(tariff.Features.IncludePresentations);
            domainFeatures.Presentations.StorageSizeMb = tariff.Features.PresentationsStorageSizeMb;
            // Stream is configured only when it exists and the tariff includes webinars or
            // broadcasts. If the tariff includes neither, this block leaves the existing Webinar
            // and Broadcast settings untouched.
            if (domainFeatures.Stream != null && (tariff.Features.IncludeWebinar || tariff.Features.IncludeBroadcast))
            {
                domainFeatures.Stream!.SetAvailable(true);
                domainFeatures.Stream.AutoModeEnabled = true;
                // The webinar and broadcast branches are independent: a tariff with only
                // IncludeWebinar rebuilds Webinar and leaves Broadcast as it was.
                if (tariff.Features.IncludeWebinar)
                {
                    // Replaces any previous webinar settings with a new object, so fields not
                    // copied from the tariff take the new object's defaults; EventType enables
                    // webinars only.
                    domainFeatures.Stream.Webinar = new WebinarFeatureSettings
                    {
                        MaxSpeakersCount = tariff.Features.WebinarMaxSpeakersCount,
                        MaxViewersPerStream = tariff.Features.WebinarMaxViewersPerStream,
                        EnabledApi = tariff.Features.WebinarEnabledApi,
                        EnabledLandings = tariff.Features.WebinarEnabledLandings,
                        EnabledColdEmails = tariff.Features.WebinarEnabledColdEmails,
                        MaxColdEmailsPerTariff = tariff.Features.WebinarMaxColdEmailsPerTariff,
                        EnabledPostMailing = tariff.Features.WebinarEnabledPostMailing,
                        EventType = new EventType { EnabledWebinars = true}
                    };
                    // Availability and presentation storage are set after construction, on the new
                    // object's Presentations settings.
                    domainFeatures.Stream.Webinar.SetAvailable(true);
                    domainFeatures.Stream.Webinar.Presentations.SetAvailable(tariff.Features.WebinarIncludePresentations);
                    domainFeatures.Stream.Webinar.Presentations.StorageSizeMb = tariff.Features.WebinarPresentationsStorageSizeMb;
                }
                if (tariff.Features.IncludeBroadcast)
                {
                    // Broadcast settings are rebuilt the same way, with an EventType that enables
                    // both regular and RTMP broadcasts.
                    domainFeatures.Stream.Broadcast = new BroadcastFeatureSettings()
                    {
                        MaxSpeakersCount = tariff.Features.BroadcastMaxSpeakersCount,
                        MaxViewersPerStream = tariff.Features.BroadcastMaxViewersPerStream,
                        EnabledApi = tariff.Features.BroadcastEnabledApi,
                        EnabledLandings = tariff.Features.BroadcastEnabledLandings,
                        EnabledColdEmails = tariff.Features.BroadcastEnabledColdEmails,
                        MaxColdEmailsPerTariff = tariff.Features.BroadcastMaxColdEmailsPerTariff,
                        EnabledPostMailing = tariff.Features.BroadcastEnabledPostMailing,
                        EventType = new EventType { EnabledBroadcasts = true, EnabledRtmpBroadcasts = true }
                    };
                    domainFeatures.Stream.Broadcast.SetAvailable(true);
                    domainFeatures.Stream.Broadcast.Presentations.SetAvailable(tariff.Features.BroadcastIncludePresentations);
                    domainFeatures.Stream.Broadcast.Presentations.StorageSizeMb = tariff.Features.BroadcastPresentationsStorageSizeMb;
                }
            }
            // The remaining features take availability directly from the matching tariff flag;
            // optional ones, including Summarization, are skipped when absent.
            domainFeatures.Applications?.SetAvailable(tariff.Features.IncludeApplications);
            domainFeatures.Transcribing.SetAvailable(tariff.Features.IncludeTranscribing);
            domainFeatures.Transcribing.Summarization?.SetAvailable(tariff.Features.IncludeSummarization);
            domainFeatures.DomainReport?.SetAvailable(tariff.Features.IncludeDomainReport);
            domainFeatures.PersonalCustomVirtualBackgrounds?.SetAvailable(tariff.Features.IncludePersonalCustomVirtualBackgrounds);
            domainFeatures.ChangeDomainName?.SetAvailable(tariff.Features.IncludeChangeDomainName);
            domainFeatures.Chat.SetAvailable(tariff.Features.IncludeChat);
            domainFeatures.SimultaneousTranslation?.SetAvailable(tariff.Features.IncludeSimultaneousTranslation);
            domainFeatures.Federations.SetAvailable(tariff.Features.IncludeFederations);
            domainFeatures.Timer.SetAvailable(tariff.Features.IncludeTimer);
            // Kiosk is made unavailable and capped at zero kiosks whatever the tariff contains.
            domainFeatures.Kiosk?.SetAvailable(false);
            domainFeatures.Kiosk?.SetMaxKioskCount(0);
            domainFeatures.Stream?.SetAvailable(false);
            // Messenger is made unavailable for every tariff.
            domainFeatures.Messenger.SetAvailable(false);
        }
    }
}

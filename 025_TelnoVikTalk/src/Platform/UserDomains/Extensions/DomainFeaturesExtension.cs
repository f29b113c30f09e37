/*
 * Checks and updates a domain's feature settings. The check methods look a feature up for the Vcs
 * product through FeatureIdentifier and then either report whether it is active or throw
 * ForbiddenAccessException. The exception carries a not-supported code when the tariff lacks the
 * feature and a disabled code when an administrator switched it off, and availability is checked
 * before enablement. ApplyTariff copies tariff flags and limits onto the domain's feature
 * sections. GetRateLimit scales the conferencing user capacity by a coefficient.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Extensions;

public static class DomainFeaturesExtension
{
    /// <summary>
    /// Availability is checked first, so a feature missing from the tariff reports
    /// FeatureNotSupported even when it is also disabled. Only an available feature reaches the
    /// Enabled check.
    /// </summary>
    public static void EnsureFeatureIsActive(this UserDomain domain, FeatureType featureType)
    {
        var setting = FeatureIdentifier.FindInDomain(featureType, domain, ProductType.Vcs);
        // The enum member name serves as the message text, as the featureType detail value and as
        // the log argument.
        var friendlyFeatureName = featureType.ToString();
        EnsureFeatureAvailable(setting, friendlyFeatureName);
        EnsureFeatureEnabled(setting, friendlyFeatureName);
    }

    /// <summary>
    /// This variant does not throw: a feature not found in the domain counts as inactive, and
    /// otherwise the setting's own IsActive decides.
    /// </summary>
    public static bool IsFeatureActive(this UserDomain domain, FeatureType featureType)
    {
        var setting = FeatureIdentifier.FindInDomain(featureType, domain, ProductType.Vcs);

        return setting != null && setting.IsActive;
    }

    /// <summary>
    /// This checks availability only and ignores the administrator's Enabled flag.
    /// </summary>
    public static void EnsureFeatureAvailable(this UserDomain domain, FeatureType featureType)
    {
        EnsureFeatureAvailable(FeatureIdentifier.FindInDomain(featureType, domain, ProductType.Vcs), featureType.ToString());
    }

    private static void EnsureFeatureAvailable(this Domain.FeatureSettings? feature, string friendlyFeatureName)
    {
        // The property pattern fails for null as well as for Available false, so a feature that is
        // not found is reported as unsupported. The exception gets a formatted message plus a
        // separate Warning-level log template whose {featureType} placeholder takes the same name.
        if (feature is not { Available: true })
            throw new ForbiddenAccessException(ErrorCodes.Common.FeatureNotSupported,
                                               new Dictionary<string, object> { { "featureType", friendlyFeatureName } },
                                               $"В тарифе не поддерживаются {friendlyFeatureName}",
                                               LogLevel.Warning,
                                               "В тарифе не поддерживаются {featureType}",
                                               friendlyFeatureName);
    }

    private static void EnsureFeatureEnabled(this Domain.FeatureSettings? feature, string friendlyFeatureName)
    {
        // The same pattern is used for Enabled, and null also throws here with the disabled code.
        if (feature is not { Enabled: true })
            throw new ForbiddenAccessException(ErrorCodes.Common.FeatureDisabled,
                                               new Dictionary<string, object> { { "featureType", friendlyFeatureName } },
                                               $"Администратор отключил поддержку {friendlyFeatureName} в пространстве",
                                               LogLevel.Warning,
                                               "Администратор отключил поддержку {featureType} в пространстве",
                                               friendlyFeatureName);
    }

    /// <summary>
    /// Overwrites the domain's feature settings from the tariff. Sections reached through ?. are
    /// skipped when null. Calendars, Presentations, Webhooks, UserAttributes, Transcribing, Chat,
    /// Federations, Timer, UsersGroups and Messenger are dereferenced directly and must be present.
    /// </summary>
    public static void ApplyTariff(this DomainFeatures domainFeatures, Tariff tariff)
    {
        // When present, Conferencing is made available whatever the tariff says, and only its
        // limits and sub-flags come from the tariff. ExternalStreaming inside it is dereferenced
        // without a null check.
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
            domainFeatures.Conferencing.ExternalStreaming.SetAvailable(tariff.Features.IncludeExternalStreaming);
            domainFeatures.Conferencing.Enable4K = tariff.Features.Include4KConferencing;
            domainFeatures.Conferencing.Enable4KScreenSharing = tariff.Features.Include4KScreenSharing;
            domainFeatures.Conferencing.EnableRemoteControl = tariff.Features.IncludeRemoteControl;
        }

        // Recording is also made available unconditionally when present, while its duration,
        // thread, size and cloud or local recording options follow the tariff.
        domainFeatures.Recording?.SetAvailable(true);
        domainFeatures.Recording?.SetMaxDurationMinutes(tariff.Features.MaxRecordingDurationMinutes);
        domainFeatures.Recording?.SetMaxThreadCount(tariff.Features.MaxRecordingThreadCount);
        domainFeatures.Recording?.SetEnableCloudRecording(tariff.Features.IncludeCloudRecording);
        domainFeatures.Recording?.SetLocalRecordingMaxDurationMinutes(tariff.Features.LocalRecordingMaxDurationMinutes);
        domainFeatures.Recording?.SetEnableAutoMeetingRecording(tariff.Features.IncludeAutoMeetingRecording);
        domainFeatures.Recording?.SetMaxRecordingsSize(tariff.Features.MaxRecordingsSize);

        // The single IncludeSip flag drives three settings: SIP availability, SIP incoming calls
        // and corporate telephony availability.
        domainFeatures.Sip?.SetAvailable(tariff.Features.IncludeSip);
        domainFeatures.Sip?.SetEnableIncomingCalls(tariff.Features.IncludeSip);
        domainFeatures.CorpTelephony?.SetAvailable(tariff.Features.IncludeSip);

        domainFeatures.Calendars.SetAvailable(tariff.Features.IncludeCalendar);
        domainFeatures.Calendars.SetEnableExternalCalendars(tariff.Features.IncludeExternalCalendars);
        domainFeatures.Calendars.DetectCustomExternalVcs = tariff.Features.IncludeDetectCustomExternalVcs;

        domainFeatures.Presentations.SetAvailable(tariff.Features.IncludePresentations);
        domainFeatures.Presentations.StorageSizeMb = tariff.Features.PresentationsStorageSizeMb;

        domainFeatures.Webhooks.SetAvailable(tariff.Features.IncludeWebhooks);
        domainFeatures.Webhooks.WebhooksCount = tariff.Features.MaxWebhooksCount;

        //Старый тариф для продукта стримов
        if (domainFeatures.Stream != null && (tariff.Features.IncludeWebinar || tariff.Features.IncludeBroadcast))
        {
            // Only tariffs with a webinar or broadcast flag reach this point. Each included
            // product gets a newly built settings object that replaces the previous one, so values
            // held on the old object are lost.
            domainFeatures.Stream.SetAvailable(true);
            domainFeatures.Stream.AutoModeEnabled = true;

            if (tariff.Features.IncludeWebinar)
            {
                domainFeatures.Stream.Webinar = new WebinarFeatureSettings
                {
                    MaxSpeakersCount = tariff.Features.WebinarMaxSpeakersCount,
                    MaxViewersPerStream = tariff.Features.WebinarMaxViewersPerStream,
                    EnabledApi = tariff.Features.WebinarEnabledApi,
                    EnabledLandings = tariff.Features.WebinarEnabledLandings,
                    EnabledColdEmails = tariff.Features.WebinarEnabledColdEmails,
                    MaxColdEmailsPerTariff = tariff.Features.WebinarMaxColdEmailsPerTariff,
                    EnabledPostMailing = tariff.Features.WebinarEnabledPostMailing,
                    EventType = new EventType
                    {
                        EnabledWebinars = true
                    }
                };
                domainFeatures.Stream.Webinar.SetAvailable(true);

                // наследуем настройки от общего
                domainFeatures.Stream.Webinar.Presentations.SetAvailable(tariff.Features.WebinarIncludePresentations);
                // Webinar presentations take their own tariff fields rather than the domain-wide
                // presentation values set earlier.
                domainFeatures.Stream.Webinar.Presentations.StorageSizeMb = tariff.Features.WebinarPresentationsStorageSizeMb;
            }

            if (tariff.Features.IncludeBroadcast)
            {
                domainFeatures.Stream.Broadcast = new BroadcastFeatureSettings
                {
                    MaxSpeakersCount = tariff.Features.BroadcastMaxSpeakersCount,
                    MaxViewersPerStream = tariff.Features.BroadcastMaxViewersPerStream,
                    EnabledApi = tariff.Features.BroadcastEnabledApi,
                    EnabledLandings = tariff.Features.BroadcastEnabledLandings,
                    EnabledColdEmails = tariff.Features.BroadcastEnabledColdEmails,
                    MaxColdEmailsPerTariff = tariff.Features.BroadcastMaxColdEmailsPerTariff,
                    EnabledPostMailing = tariff.Features.BroadcastEnabledPostMailing,
                    EventType = new EventType
                    {
                        EnabledBroadcasts = true,
                        EnabledRtmpBroadcasts = true
                    }
                };
                domainFeatures.Stream.Broadcast.SetAvailable(true);

                // наследуем настройки от общего
                domainFeatures.Stream.Broadcast.Presentations.SetAvailable(tariff.Features.BroadcastIncludePresentations);
                // Broadcast presentations likewise use their own tariff fields, separate from both
                // the webinar and the domain-wide values.
                domainFeatures.Stream.Broadcast.Presentations.StorageSizeMb = tariff.Features.BroadcastPresentationsStorageSizeMb;
            }
        }

        domainFeatures.UserAttributes.SetAvailable(true);
        domainFeatures.UserAttributes.SetMasking(tariff.Features.IncludeUserAttributesMasking);

        domainFeatures.Applications?.SetAvailable(tariff.Features.IncludeApplications);

        domainFeatures.Transcribing.SetAvailable(tariff.Features.IncludeTranscribing);
        // Summarization and Protocol are set only when present, each from its own flag and
        // independently of Transcribing's flag.
        domainFeatures.Transcribing.Summarization?.SetAvailable(tariff.Features.IncludeSummarization);
        domainFeatures.Transcribing.Protocol?.SetAvailable(tariff.Features.IncludeSummarizationProtocol);

        domainFeatures.DomainReport?.SetAvailable(tariff.Features.IncludeDomainReport);

        domainFeatures.PersonalCustomVirtualBackgrounds?.SetAvailable(tariff.Features.IncludePersonalCustomVirtualBackgrounds);

        domainFeatures.ChangeDomainName?.SetAvailable(tariff.Features.IncludeChangeDomainName);

        domainFeatures.Chat.SetAvailable(tariff.Features.IncludeChat);

        domainFeatures.SimultaneousTranslation?.SetAvailable(tariff.Features.IncludeSimultaneousTranslation);

        domainFeatures.Federations.SetAvailable(tariff.Features.IncludeFederations);

        domainFeatures.Timer.SetAvailable(tariff.Features.IncludeTimer);

        domainFeatures.NeuralNetworkVirtualBackgrounds?.SetAvailable(tariff.Features.IncludeNeuralNetworkVirtualBackgrounds);

        domainFeatures.UsersGroups.SetAvailable(tariff.Features.IncludeUsersGroups);

        // Kiosk, Stream and Messenger end up unavailable regardless of the tariff, and the kiosk
        // count is zeroed. Because this runs last, it overrides the Stream SetAvailable(true) made
        // in the stream block, while the Webinar and Broadcast objects built there stay assigned.
        domainFeatures.Kiosk?.SetAvailable(false);
        domainFeatures.Kiosk?.SetMaxKioskCount(0);
        domainFeatures.Stream?.SetAvailable(false);
        domainFeatures.Messenger.SetAvailable(false);
    }

    /// <summary>
    /// Example: a capacity of 100 with a coefficient of 1.5 gives Floor(150) = 150, and 7 with 1.5
    /// gives Floor(10.5) = 10. Null conferencing gives 0.
    /// </summary>
    public static int GetRateLimit(this ConferencingFeatureSettings? conferencing, double limitGrowCoef)
    {
        return (int)Math.Floor(GetMaxUsersCount(conferencing) * limitGrowCoef);
    }

    /// <summary>
    /// Prefers the explicit cap on users across all conferences. Otherwise it multiplies the
    /// conference count by users per conference, e.g. 4 × 25 = 100. If either value is missing, the
    /// result is 0.
    /// </summary>
    private static int GetMaxUsersCount(this ConferencingFeatureSettings? conferencing)
    {
        if (conferencing == null)
            return 0;
        if (conferencing.MaxAllConferencesUsersCount.HasValue)
            return conferencing.MaxAllConferencesUsersCount.Value;
        if (conferencing is { MaxConferencesCount: not null, MaxConferenceUsersCount: not null })
            return conferencing.MaxConferencesCount.Value * conferencing.MaxConferenceUsersCount.Value;
        return 0;
    }
}

/*
 * Merges two feature limits of the same kind into one object that reflects both. Every overload
 * first returns the other argument when one is null, so two nulls give null and a single non-null
 * input comes back as the same instance, not a copy. Otherwise a new object is built field by
 * field. Flags are joined with ||, most counts take the larger value through
 * NumberLimitExtensions.Max or Math.Max, and some quotas are added. Broadcast and webinar limits
 * call the presentations overload to merge their nested Presentations limit.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public static class FeatureLimitExtensions
{
    /// <summary>
    /// This is the fallback for limit types that have no dedicated overload. When a non-generic
    /// overload matches the same argument type, C# prefers it over this one. The new() constraint
    /// excludes any type without a parameterless constructor, such as
    /// StreamRecognitionFeatureLimit.
    /// </summary>
    public static T Summarize<T>(this T firstLimit, T secondLimit)
        where T : FeatureLimit, new()
    {
        // A null on either side short-circuits to the other argument, which is returned as-is. The
        // same pair of checks opens every overload below.
        if (firstLimit == null) return secondLimit;
        if (secondLimit == null) return firstLimit;

        // Only Available is merged. Every other property of T keeps whatever value the
        // parameterless constructor gives it.
        var limit = new T();

        limit.Available = firstLimit.Available || secondLimit.Available;

        return limit;
    }

    /// <summary>
    /// The flags are ORed, and both counts go through NumberLimitExtensions.Max. An unlimited count
    /// on either side therefore makes the merged count unlimited.
    /// </summary>
    public static CalendarsFeatureLimit Summarize(this CalendarsFeatureLimit firstLimit, CalendarsFeatureLimit secondLimit)
    {
        if (firstLimit == null) return secondLimit;
        if (secondLimit == null) return firstLimit;

        return new CalendarsFeatureLimit(
            firstLimit.Available || secondLimit.Available,
            firstLimit.EnableExternalCalendars || secondLimit.EnableExternalCalendars,
            NumberLimitExtensions.Max(firstLimit.MaxAdditionalCalendarServices, secondLimit.MaxAdditionalCalendarServices),
            firstLimit.DetectCustomExternalVcs || secondLimit.DetectCustomExternalVcs,
            NumberLimitExtensions.Max(firstLimit.MaxCustomExternalVcsCount, secondLimit.MaxCustomExternalVcsCount)
        );
    }

    /// <summary>
    /// The three conference and user counts and the duration cap each take the larger value via
    /// NumberLimitExtensions.Max. Every Enable flag and ExternalStreamingAvailable is ORed. For
    /// example, durations of 60 and 240 minutes merge to 240, not 300.
    /// </summary>
    public static ConferencingFeatureLimit Summarize(this ConferencingFeatureLimit firstLimit, ConferencingFeatureLimit secondLimit)
    {
        if (firstLimit == null) return secondLimit;
        if (secondLimit == null) return firstLimit;

        return new ConferencingFeatureLimit
        {
            Available = firstLimit.Available || secondLimit.Available,

            MaxConferencesCount = NumberLimitExtensions.Max(firstLimit.MaxConferencesCount, secondLimit.MaxConferencesCount),
            MaxAllConferencesUsersCount = NumberLimitExtensions.Max(firstLimit.MaxAllConferencesUsersCount, secondLimit.MaxAllConferencesUsersCount),
            MaxConferenceUsersCount = NumberLimitExtensions.Max(firstLimit.MaxConferenceUsersCount, secondLimit.MaxConferenceUsersCount),

            EnableP2P = firstLimit.EnableP2P || secondLimit.EnableP2P,
            EnableCalls = firstLimit.EnableCalls || secondLimit.EnableCalls,
            EnableDomainBranding = firstLimit.EnableDomainBranding || secondLimit.EnableDomainBranding,
            EnableRemoteControl = firstLimit.EnableRemoteControl || secondLimit.EnableRemoteControl,
            EnableMultiScreenSharing = firstLimit.EnableMultiScreenSharing || secondLimit.EnableMultiScreenSharing,
            EnableSessionHalls = firstLimit.EnableSessionHalls || secondLimit.EnableSessionHalls,
            EnableAnonymousDisabling = firstLimit.EnableAnonymousDisabling || secondLimit.EnableAnonymousDisabling,
            EnablePolls = firstLimit.EnablePolls || secondLimit.EnablePolls,
            Enable4K = firstLimit.Enable4K || secondLimit.Enable4K,
            Enable4KScreenSharing = firstLimit.Enable4KScreenSharing || secondLimit.Enable4KScreenSharing,
            ExternalStreamingAvailable = firstLimit.ExternalStreamingAvailable || secondLimit.ExternalStreamingAvailable,
            MaxConferenceDurationMinutes = NumberLimitExtensions.Max(firstLimit.MaxConferenceDurationMinutes, secondLimit.MaxConferenceDurationMinutes),
        };
    }

    /// <summary>
    /// MaxKioskCount is a plain int, so Math.Max picks the larger value. For example, 1 and 3
    /// kiosks merge to 3.
    /// </summary>
    public static KioskFeatureLimit Summarize(this KioskFeatureLimit firstLimit, KioskFeatureLimit secondLimit)
    {
        if (firstLimit == null) return secondLimit;
        if (secondLimit == null) return firstLimit;

        return new KioskFeatureLimit(
            firstLimit.Available || secondLimit.Available,
            Math.Max(firstLimit.MaxKioskCount, secondLimit.MaxKioskCount)
        );
    }

    /// <summary>
    /// Three rules apply here. MaxDurationMinutes is an int and uses Math.Max, and MaxThreadCount
    /// uses NumberLimitExtensions.Max. MaxRecordingsSize and LocalRecordingMaxDurationMinutes are
    /// combined with NumberLimit's + operator instead of a max.
    /// </summary>
    public static RecordingFeatureLimit Summarize(this RecordingFeatureLimit firstLimit, RecordingFeatureLimit secondLimit)
    {
        if (firstLimit == null) return secondLimit;
        if (secondLimit == null) return firstLimit;

        // The arguments are positional and follow the constructor's order, in which
        // EnableCloudRecording comes before EnableAutoMeetingRecording. Swapping those two lines
        // would silently exchange the flags.
        return new RecordingFeatureLimit(
            firstLimit.Available || secondLimit.Available,
            Math.Max(firstLimit.MaxDurationMinutes, secondLimit.MaxDurationMinutes),
            NumberLimitExtensions.Max(firstLimit.MaxThreadCount, secondLimit.MaxThreadCount),
            firstLimit.MaxRecordingsSize + secondLimit.MaxRecordingsSize,
            firstLimit.EnableCloudRecording || secondLimit.EnableCloudRecording,
            firstLimit.EnableAutoMeetingRecording || secondLimit.EnableAutoMeetingRecording,
            firstLimit.LocalRecordingMaxDurationMinutes + secondLimit.LocalRecordingMaxDurationMinutes,
            firstLimit.AudioTracksRecording || secondLimit.AudioTracksRecording
        );
    }

    /// <summary>
    /// Both flags are ORed, so incoming calls are enabled in the result if either side enables
    /// them.
    /// </summary>
    public static SipFeatureLimit Summarize(this SipFeatureLimit firstLimit, SipFeatureLimit secondLimit)
    {
        if (firstLimit == null) return secondLimit;
        if (secondLimit == null) return firstLimit;

        return new SipFeatureLimit(
            firstLimit.Available || secondLimit.Available,
            firstLimit.EnableIncomingCalls || secondLimit.EnableIncomingCalls
        );
    }

    /// <summary>
    /// All five flags are ORed. Only three are named as locals before being passed positionally in
    /// the constructor's order: available, canEdit, summarization, protocol, diarization.
    /// </summary>
    public static TranscribingFeatureLimit Summarize(this TranscribingFeatureLimit firstLimit, TranscribingFeatureLimit secondLimit)
    {
        if (firstLimit == null) return secondLimit;
        if (secondLimit == null) return firstLimit;

        var available = firstLimit.Available || secondLimit.Available;
        var canEdit = firstLimit.CanEdit || secondLimit.CanEdit;
        var protocolAvailable = firstLimit.ProtocolAvailable || secondLimit.ProtocolAvailable;

        return new TranscribingFeatureLimit(
            available,
            canEdit,
            firstLimit.SummarizationAvailable || secondLimit.SummarizationAvailable,
            protocolAvailable,
            firstLimit.DiarizationAvailable || secondLimit.DiarizationAvailable
        );
    }

    /// <summary>
    /// LicenseCount is added rather than maxed. For example, 5 and 10 merge to 15.
    /// </summary>
    public static WhiteboardFeatureLimit Summarize(this WhiteboardFeatureLimit firstLimit, WhiteboardFeatureLimit secondLimit)
    {
        if (firstLimit == null) return secondLimit;
        if (secondLimit == null) return firstLimit;

        return new WhiteboardFeatureLimit
        {
            Available = firstLimit.Available || secondLimit.Available,
            LicenseCount = firstLimit.LicenseCount + secondLimit.LicenseCount,
        };
    }

    /// <summary>
    /// The access levels are compared by their underlying integer values, and the larger one is
    /// cast back. The result is whichever enum member has the higher number, so renumbering
    /// FederationsAccessLevel changes which level wins.
    /// </summary>
    public static FederationsFeatureLimit Summarize(this FederationsFeatureLimit firstLimit, FederationsFeatureLimit secondLimit)
    {
        if (firstLimit == null) return secondLimit;
        if (secondLimit == null) return firstLimit;

        return new FederationsFeatureLimit(
            firstLimit.Available || secondLimit.Available,
            (FederationsAccessLevel)Math.Max((int)firstLimit.AccessLevel, (int)secondLimit.AccessLevel)
        );
    }

    /// <summary>
    /// StorageSizeMb values are summed with NumberLimit's + operator. This overload also merges the
    /// nested Presentations of broadcast and webinar limits.
    /// </summary>
    public static PresentationsFeatureLimit Summarize(this PresentationsFeatureLimit firstLimit, PresentationsFeatureLimit secondLimit)
    {
        if (firstLimit == null) return secondLimit;
        if (secondLimit == null) return firstLimit;

        return new PresentationsFeatureLimit(
            firstLimit.Available || secondLimit.Available,
            firstLimit.StorageSizeMb + secondLimit.StorageSizeMb
        );
    }

    /// <summary>
    /// This overload is the only way to merge these limits. The type has no parameterless
    /// constructor, so the generic overload's new() constraint cannot accept it.
    /// </summary>
    public static StreamRecognitionFeatureLimit Summarize(this StreamRecognitionFeatureLimit firstLimit, StreamRecognitionFeatureLimit secondLimit)
    {
        if (firstLimit == null) return secondLimit;
        if (secondLimit == null) return firstLimit;

        return new StreamRecognitionFeatureLimit(
            firstLimit.Available || secondLimit.Available,
            firstLimit.SubtitlesAvailable || secondLimit.SubtitlesAvailable,
            firstLimit.TranscriptAvailable || secondLimit.TranscriptAvailable
        );
    }

    /// <summary>
    /// WebhooksCount uses NumberLimitExtensions.Max, so an unlimited count on either side stays
    /// unlimited.
    /// </summary>
    public static WebhooksFeatureLimit Summarize(this WebhooksFeatureLimit firstLimit, WebhooksFeatureLimit secondLimit)
    {
        if (firstLimit == null) return secondLimit;
        if (secondLimit == null) return firstLimit;

        return new WebhooksFeatureLimit(
            firstLimit.Available || secondLimit.Available,
            NumberLimitExtensions.Max(firstLimit.WebhooksCount, secondLimit.WebhooksCount)
        );
    }

    /// <summary>
    /// The stream, viewer and cold-email counts are int sums; for example, 3 and 2 streams give 5.
    /// Flags are ORed, and EnabledEventTypes combine through StreamEnabledEventType's + operator,
    /// which ORs each of its three flags.
    /// </summary>
    public static StreamFeatureLimit Summarize(this StreamFeatureLimit firstLimit, StreamFeatureLimit secondLimit)
    {
        if (firstLimit == null) return secondLimit;
        if (secondLimit == null) return firstLimit;

        return new StreamFeatureLimit(firstLimit.Available || secondLimit.Available,
                                      firstLimit.MaxStreamsCount + secondLimit.MaxStreamsCount,
                                      firstLimit.MaxViewersPerStream + secondLimit.MaxViewersPerStream,
                                      firstLimit.EnabledLandings || secondLimit.EnabledLandings,
                                      firstLimit.EnabledColdEmails || secondLimit.EnabledColdEmails,
                                      firstLimit.MaxColdEmailsPerTariff + secondLimit.MaxColdEmailsPerTariff,
                                      firstLimit.AdditionalColdEmailsPerTariff + secondLimit.AdditionalColdEmailsPerTariff,
                                      firstLimit.EnabledStreamApi || secondLimit.EnabledStreamApi,
                                      firstLimit.EnabledPostMailing || secondLimit.EnabledPostMailing,
                                      enabledEventTypes: firstLimit.EnabledEventTypes + secondLimit.EnabledEventTypes
        );
    }

    /// <summary>
    /// Counts and flags follow the same rules as the stream merge, plus a summed speaker count.
    /// firstLimit.Presentations may be null: an extension call is static, so it still runs, and its
    /// null check returns the other side.
    /// </summary>
    public static BroadcastFeatureLimit Summarize(this BroadcastFeatureLimit firstLimit, BroadcastFeatureLimit secondLimit)
    {
        if (firstLimit == null) return secondLimit;
        if (secondLimit == null) return firstLimit;

        return new BroadcastFeatureLimit(firstLimit.Available || secondLimit.Available,
                                         firstLimit.MaxStreamsCount + secondLimit.MaxStreamsCount,
                                         firstLimit.MaxSpeakersCount + secondLimit.MaxSpeakersCount,
                                         firstLimit.MaxViewersPerStream + secondLimit.MaxViewersPerStream,
                                         firstLimit.EnabledLandings || secondLimit.EnabledLandings,
                                         firstLimit.EnabledApi || secondLimit.EnabledApi,
                                         firstLimit.EnabledColdEmails || secondLimit.EnabledColdEmails,
                                         firstLimit.MaxColdEmailsPerTariff + secondLimit.MaxColdEmailsPerTariff,
                                         firstLimit.AdditionalColdEmailsPerTariff + secondLimit.AdditionalColdEmailsPerTariff,
                                         firstLimit.EnabledPostMailing || secondLimit.EnabledPostMailing,
                                         enabledEventTypes: firstLimit.EnabledEventTypes + secondLimit.EnabledEventTypes,
                                         presentations: firstLimit.Presentations.Summarize(secondLimit.Presentations)
        );
    }

    /// <summary>
    /// The merge mirrors the broadcast merge field for field. The named argument here is
    /// presentation, matching this constructor's parameter name.
    /// </summary>
    public static WebinarFeatureLimit Summarize(this WebinarFeatureLimit firstLimit, WebinarFeatureLimit secondLimit)
    {
        if (firstLimit == null) return secondLimit;
        if (secondLimit == null) return firstLimit;

        return new WebinarFeatureLimit(firstLimit.Available || secondLimit.Available,
                                       firstLimit.MaxStreamsCount + secondLimit.MaxStreamsCount,
                                       firstLimit.MaxSpeakersCount + secondLimit.MaxSpeakersCount,
                                       firstLimit.MaxViewersPerStream + secondLimit.MaxViewersPerStream,
                                       firstLimit.EnabledLandings || secondLimit.EnabledLandings,
                                       firstLimit.EnabledApi || secondLimit.EnabledApi,
                                       firstLimit.EnabledColdEmails || secondLimit.EnabledColdEmails,
                                       firstLimit.MaxColdEmailsPerTariff + secondLimit.MaxColdEmailsPerTariff,
                                       firstLimit.AdditionalColdEmailsPerTariff + secondLimit.AdditionalColdEmailsPerTariff,
                                       firstLimit.EnabledPostMailing || secondLimit.EnabledPostMailing,
                                       enabledEventTypes: firstLimit.EnabledEventTypes + secondLimit.EnabledEventTypes,
                                       presentation: firstLimit.Presentations.Summarize(secondLimit.Presentations)
        );
    }

    /// <summary>
    /// Both flags are ORed.
    /// </summary>
    public static TopicsFeatureLimit Summarize(this TopicsFeatureLimit firstLimit, TopicsFeatureLimit secondLimit)
    {
        if (firstLimit == null) return secondLimit;
        if (secondLimit == null) return firstLimit;

        return new TopicsFeatureLimit(
            firstLimit.Available || secondLimit.Available,
            firstLimit.SuggestionAvailable || secondLimit.SuggestionAvailable
        );
    }

    public static MessengerFeatureLimit Summarize(this MessengerFeatureLimit firstLimit, MessengerFeatureLimit secondLimit)
    {
        if (firstLimit == null) return secondLimit;
        if (secondLimit == null) return firstLimit;

        var available = firstLimit.Available || secondLimit.Available;

        // MaxUsersCount becomes null whenever either side is null, and the two values are maxed
        // only when both are set. For example, null and 50 give null, while 20 and 50 give 50.
        NumberLimit? maxUsersCount = firstLimit.MaxUsersCount == null || secondLimit.MaxUsersCount == null
                                 ? null
                                 : NumberLimitExtensions.Max(firstLimit.MaxUsersCount.Value, secondLimit.MaxUsersCount.Value);

        var guestAccess = firstLimit.GuestAccess || secondLimit.GuestAccess;

        // GuestAccessLicenseCount takes the larger count through NumberLimitExtensions.Max rather
        // than the sum, unlike the whiteboard LicenseCount.
        return new MessengerFeatureLimit(
            available,
            maxUsersCount,
            guestAccess,
            NumberLimitExtensions.Max(firstLimit.GuestAccessLicenseCount, secondLimit.GuestAccessLicenseCount)
        );
    }
}

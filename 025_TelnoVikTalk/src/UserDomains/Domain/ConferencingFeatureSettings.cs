/*
 * Holds a domain's conference limits, media preferences and on/off options, with external
 * streaming nested as its own FeatureSettings. The internal constructor and the long Create carry
 * the same defaults, and the short factories rely on them. SystemModify copies only the values the
 * constructor sets, so P2P, XMPP, upscale, bandwidth-estimate, SIP, screen-share codec and
 * noise-cancellation values stay as they were. Modify changes Enabled and forwards the streaming
 * flag to the nested settings.
 */
namespace TelnoVik.Talk.UserDomains.Domain;

public class ConferencingFeatureSettings : FeatureSettings
{
    internal ConferencingFeatureSettings(
        bool available,
        bool enabled,
        int? maxConferenceUsersCount = null,
        int? maxAllConferencesUsersCount = null,
        int? maxConferencesCount = null,
        int? maxScreenShareBitrate = null,
        string preferredVideoCodec = null,
        bool enableDomainBranding = false,
        bool enableCalls = false,
        bool disableStreamAdvertisement = false,
        bool feedbackWhenLeaving = true,
        bool enableMultiScreenSharing = true,
        bool enableSessionHalls = true,
        bool enableAnonymousDisabling = true,
        bool enableAnonymousRoomAccessExpiresReminder = true,
        bool enablePolls = true,
        FeatureSettings externalStreaming = null,
        bool enable4K = true,
        bool enable4KScreenSharing = true,
        bool enableRemoteControl = true
    )
        : base(available, enabled)
    {
        MaxConferenceUsersCount = maxConferenceUsersCount;
        MaxAllConferencesUsersCount = maxAllConferencesUsersCount;
        MaxConferencesCount = maxConferencesCount;
        MaxScreenShareBitrate = maxScreenShareBitrate;
        PreferredVideoCodec = preferredVideoCodec;
        EnableDomainBranding = enableDomainBranding;
        EnableCalls = enableCalls;
        DisableStreamAdvertisement = disableStreamAdvertisement;
        FeedbackWhenLeaving = feedbackWhenLeaving;
        EnableMultiScreenSharing = enableMultiScreenSharing;
        EnableSessionHalls = enableSessionHalls;
        EnableAnonymousDisabling = enableAnonymousDisabling;
        EnableAnonymousRoomAccessExpiresReminder = enableAnonymousRoomAccessExpiresReminder;
        EnablePolls = enablePolls;
        // When no external streaming settings are given, the base class's Active value is used.
        ExternalStreaming = externalStreaming ?? Active;
        Enable4K = enable4K;
        Enable4KScreenSharing = enable4KScreenSharing;
        EnableRemoteControl = enableRemoteControl;
    }

    public int? MaxConferenceUsersCount { get; set; }
    public int? MaxAllConferencesUsersCount { get; set; }
    public int? MaxConferencesCount { get; set; }

    public string PreferredVideoCodec { get; set; }

    /// <summary>
    /// Neither the constructor nor SystemModify sets this and the two XMPP values; they change only
    /// by direct assignment.
    /// </summary>
    public bool EnableP2P { get; set; }
    public string XmppDomain { get; set; }
    public string XmppPath { get; set; }

    public bool EnableCalls { get; set; }

    public bool EnableDomainBranding { get; set; }

    public int? UpscalePercent { get; set; }
    public bool UseAssumedBwe { get; set; }

    public int? MaxScreenShareBitrate { get; set; }

    public int? MaxSipCameraBitrate { get; set; }

    public string PreferredSipVideoCodec { get; set; }

    public string ScreenSharePreferredCodec { get; set; }

    public bool EnableRemoteControl { get; set; }

    public bool DisableStreamAdvertisement { get; set; }
    public bool FeedbackWhenLeaving { get; set; }
    public bool EnableMultiScreenSharing { get; set; }
    public bool EnableSessionHalls { get; set; }
    public bool EnableAnonymousDisabling { get; set; }
    public bool EnableAnonymousRoomAccessExpiresReminder { get; set; }
    public bool EnablePolls { get; set; }
    public FeatureSettings ExternalStreaming { get; set; }
    public bool Enable4K { get; set; }
    public bool Enable4KScreenSharing { get; set; }

    public bool UseKonturNoiseCancellation { get; set; }

    /// <summary>
    /// The parameters and defaults match the internal constructor one for one. A new option must be
    /// added to both, in the same place in the forwarding argument list.
    /// </summary>
    public static ConferencingFeatureSettings Create(
        bool available,
        bool enabled,
        int? maxConferenceUsersCount = null,
        int? maxAllConferencesUsersCount = null,
        int? maxConferencesCount = null,
        int? maxScreenShareBitrate = null,
        string preferredVideoCodec = null,
        bool enableDomainBranding = false,
        bool enableCalls = false,
        bool disableStreamAdvertisement = false,
        bool feedbackWhenLeaving = true,
        bool enableMultiScreenSharing = true,
        bool enableSessionHalls = true,
        bool enableAnonymousDisabling = true,
        bool enableAnonymousRoomAccessExpiresReminder = true,
        bool enablePolls = true,
        FeatureSettings externalStreaming = null,
        bool enable4K = true,
        bool enable4KScreenSharing = true,
        bool enableRemoteControl = true
    )
        => new(available, enabled, maxConferenceUsersCount, maxAllConferencesUsersCount, maxConferencesCount, maxScreenShareBitrate, preferredVideoCodec, enableDomainBranding, enableCalls, disableStreamAdvertisement, feedbackWhenLeaving, enableMultiScreenSharing, enableSessionHalls, enableAnonymousDisabling, enableAnonymousRoomAccessExpiresReminder, enablePolls, externalStreaming, enable4K, enable4KScreenSharing, enableRemoteControl);

    /// <summary>
    /// Uses every constructor default: null caps and codec, calls and branding off, the other
    /// toggles on, and external streaming taken from Active.
    /// </summary>
    public static ConferencingFeatureSettings CreateDefault()
        => new(true, true);

    /// <summary>
    /// Always available; only Enabled comes from the caller.
    /// </summary>
    public static ConferencingFeatureSettings Create(bool enabled)
        => new(true, enabled);

    public override void SystemModify(FeatureSettings settings)
    {
        // Any FeatureSettings subtype other than ConferencingFeatureSettings throws
        // InvalidCastException here.
        var conferencingFeatureSettings = (ConferencingFeatureSettings)settings;
        MaxConferenceUsersCount = conferencingFeatureSettings.MaxConferenceUsersCount;
        MaxAllConferencesUsersCount = conferencingFeatureSettings.MaxAllConferencesUsersCount;
        MaxConferencesCount = conferencingFeatureSettings.MaxConferencesCount;
        MaxScreenShareBitrate = conferencingFeatureSettings.MaxScreenShareBitrate;
        PreferredVideoCodec = conferencingFeatureSettings.PreferredVideoCodec;
        EnableDomainBranding = conferencingFeatureSettings.EnableDomainBranding;
        EnableCalls = conferencingFeatureSettings.EnableCalls;
        DisableStreamAdvertisement = conferencingFeatureSettings.DisableStreamAdvertisement;
        EnableMultiScreenSharing = conferencingFeatureSettings.EnableMultiScreenSharing;
        EnableSessionHalls = conferencingFeatureSettings.EnableSessionHalls;
        EnableAnonymousDisabling = conferencingFeatureSettings.EnableAnonymousDisabling;
        EnableAnonymousRoomAccessExpiresReminder = conferencingFeatureSettings.EnableAnonymousRoomAccessExpiresReminder;
        EnablePolls = conferencingFeatureSettings.EnablePolls;
        // This copies the reference, so both objects then share one nested instance, and a later
        // Modify through either one shows in both.
        ExternalStreaming = conferencingFeatureSettings.ExternalStreaming;
        Enable4K = conferencingFeatureSettings.Enable4K;
        Enable4KScreenSharing = conferencingFeatureSettings.Enable4KScreenSharing;
        EnableRemoteControl = conferencingFeatureSettings.EnableRemoteControl;
        FeedbackWhenLeaving = conferencingFeatureSettings.FeedbackWhenLeaving;
        base.SystemModify(settings);
    }

    public void Modify(bool enabled, bool externalStreaming)
    {
        Enabled = enabled;
        // Expects ExternalStreaming to be set; the flag goes to the nested settings' own Modify
        // and is not stored here.
        ExternalStreaming.Modify(externalStreaming);
    }
}

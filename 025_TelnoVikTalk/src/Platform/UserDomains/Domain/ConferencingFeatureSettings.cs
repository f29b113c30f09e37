/*
 * Describes video conferencing in three shapes. ConferencingFeatureOptions holds what a user
 * configures, ConferencingFeatureLimit holds what the tariff allows, and
 * ConferencingFeatureSettings holds their merged, stored result. Create(limit, options) builds
 * settings by taking each field from one side, while CreateOptions and CreateLimit split settings
 * back into the two shapes. SystemModify copies a chosen set of fields from another settings
 * object. External streaming is nested as its own FeatureSettings, with availability from the
 * limit and the on/off flag from the options, and several settings fields are set only through
 * object initializers or property setters, not through constructors.
 */
using System.Text.Json.Serialization;

using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class ConferencingFeatureOptions : FeatureOptions,
                                              IFeatureOptions<ConferencingFeatureOptions>
    {
        /// <summary>
        /// Short constructor. Fields it does not take keep their type defaults, null or false: the
        /// Xmpp paths, upscale, SIP and screen-share codecs, noise cancellation, custom logo,
        /// create permission, kick initiator, the free-duration restriction and ForceTurnTcp.
        /// CreateDefault uses this constructor.
        /// </summary>
        public ConferencingFeatureOptions(bool enabled,
                                          string? preferredVideoCodec = null,
                                          int? maxScreenShareBitrate = null,
                                          bool disableStreamAdvertisement = false,
                                          bool feedbackWhenLeaving = true,
                                          bool enableAnonymousRoomAccessExpiresReminder = true,
                                          FeatureOptions? externalStreaming = null)
            : base(enabled)
        {
            PreferredVideoCodec = preferredVideoCodec;
            MaxScreenShareBitrate = maxScreenShareBitrate;
            DisableStreamAdvertisement = disableStreamAdvertisement;
            FeedbackWhenLeaving = feedbackWhenLeaving;
            EnableAnonymousRoomAccessExpiresReminder = enableAnonymousRoomAccessExpiresReminder;
            // With no external streaming options given, external streaming is turned off rather
            // than left null.
            ExternalStreaming = externalStreaming ?? new FeatureOptions(false);
        }

        /// <summary>
        /// Full constructor used by ConferencingFeatureSettings.CreateOptions; it takes every
        /// option, so copying settings back into options loses none of them. externalStreaming is
        /// stored as given, without the fallback the short constructor applies, and forceTurnTcp is
        /// the only optional parameter, defaulting to false.
        /// </summary>
        public ConferencingFeatureOptions(bool enabled,
                                          string? xmppDomain,
                                          string? xmppPath,
                                          string? xmppStreamPath,
                                          string? preferredVideoCodec,
                                          int? upscalePercent,
                                          bool useAssumedBwe,
                                          int? maxScreenShareBitrate,
                                          int? maxSipCameraBitrate,
                                          string? preferredSipVideoCodec,
                                          string? screenSharePreferredCodec,
                                          bool disableStreamAdvertisement,
                                          bool feedbackWhenLeaving,
                                          bool enableAnonymousRoomAccessExpiresReminder,
                                          bool useKonturNoiseCancellation,
                                          FeatureOptions externalStreaming,
                                          bool enableCustomLogo,
                                          bool enableCreateConferencePermission,
                                          bool enableHidingKickInitiator,
                                          bool restrictFreeConferencesDuration,
                                          bool forceTurnTcp = false)
            : base(enabled)
        {
            XmppDomain = xmppDomain;
            XmppPath = xmppPath;
            XmppStreamPath = xmppStreamPath;
            PreferredVideoCodec = preferredVideoCodec;
            UpscalePercent = upscalePercent;
            UseAssumedBwe = useAssumedBwe;
            MaxScreenShareBitrate = maxScreenShareBitrate;
            MaxSipCameraBitrate = maxSipCameraBitrate;
            PreferredSipVideoCodec = preferredSipVideoCodec;
            ScreenSharePreferredCodec = screenSharePreferredCodec;
            DisableStreamAdvertisement = disableStreamAdvertisement;
            FeedbackWhenLeaving = feedbackWhenLeaving;
            EnableAnonymousRoomAccessExpiresReminder = enableAnonymousRoomAccessExpiresReminder;
            UseKonturNoiseCancellation = useKonturNoiseCancellation;
            ExternalStreaming = externalStreaming;
            EnableCustomLogo = enableCustomLogo;
            EnableCreateConferencePermission = enableCreateConferencePermission;
            EnableHidingKickInitiator = enableHidingKickInitiator;
            RestrictFreeConferencesDuration = restrictFreeConferencesDuration;
            ForceTurnTcp = forceTurnTcp;
        }

        public string? XmppDomain { get; set; }
        public string? XmppPath { get; set; }
        public string? XmppStreamPath { get; set; }
        public string? PreferredVideoCodec { get; set; }
        public int? UpscalePercent { get; set; }
        public bool UseAssumedBwe { get; set; }
        public bool ForceTurnTcp { get; set; }
        public int? MaxScreenShareBitrate { get; set; }
        public int? MaxSipCameraBitrate { get; set; }
        public string? PreferredSipVideoCodec { get; set; }
        public string? ScreenSharePreferredCodec { get; set; }
        public bool DisableStreamAdvertisement { get; set; }
        public bool FeedbackWhenLeaving { get; set; }
        public bool EnableAnonymousRoomAccessExpiresReminder { get; set; }
        public bool UseKonturNoiseCancellation { get; set; }
        /// <summary>
        /// Only its Enabled flag is read when building settings; whether external streaming is
        /// available comes from the limit.
        /// </summary>
        public FeatureOptions ExternalStreaming { get; set; }
        public bool EnableCustomLogo { get; set; }
        public bool EnableCreateConferencePermission { get; set; }
        public bool EnableHidingKickInitiator { get; set; }
        public bool RestrictFreeConferencesDuration { get; set; }

        public static ConferencingFeatureOptions CreateDefault()
        {
            // The seven arguments bind positionally to the short constructor: enabled true,
            // preferredVideoCodec string.Empty, maxScreenShareBitrate null, stream advertisement
            // not disabled, feedback on leaving and the access-expiry reminder both on, and
            // external streaming off.
            return new ConferencingFeatureOptions(true,
                                                  string.Empty,
                                                  null,
                                                  false,
                                                  true,
                                                  true,
                                                  new FeatureOptions(false));
        }
    }

    /// <summary>
    /// Настройки функциональности конференций
    /// Настройки меняются пользователем и поэтому хранятся в БД
    /// </summary>
    [FeatureIdentity(FeatureType.Conferencing, ProductType.Vcs)]
    public class ConferencingFeatureSettings : FeatureSettings,
                                               IFeatureSettings<ConferencingFeatureSettings, ConferencingFeatureLimit, ConferencingFeatureOptions>
    {
        /// <summary>
        /// Internal and marked for JSON, so deserialization matches these parameters to properties
        /// by name and then fills the remaining settable properties, such as EnableP2P and the Xmpp
        /// paths, through their setters. Defaults match Create: the three counts null, most
        /// conference capabilities on, and branding, calls, custom logo, create permission, kick
        /// initiator and the free-duration restriction off.
        /// </summary>
        [JsonConstructor]
        internal ConferencingFeatureSettings(bool available, bool enabled, int? maxConferenceUsersCount = null, int? maxAllConferencesUsersCount = null, int? maxConferencesCount = null, int? maxScreenShareBitrate = null, string? preferredVideoCodec = null, bool enableDomainBranding = false, bool enableCalls = false, bool disableStreamAdvertisement = false, bool feedbackWhenLeaving = true, bool enableMultiScreenSharing = true, bool enableSessionHalls = true, bool enableAnonymousDisabling = true, bool enableAnonymousRoomAccessExpiresReminder = true, bool enablePolls = true, FeatureSettings? externalStreaming = null, bool enable4K = true, bool enable4KScreenSharing = true, bool enableRemoteControl = true, bool enableCustomLogo = false, bool enableCreateConferencePermission = false, bool enableHidingKickInitiator = false, bool restrictFreeConferencesDuration = false)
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
            // Callers that omit externalStreaming, such as CreateDefault and Create(bool), get
            // Active here instead of null; Modify later calls a method on this value.
            ExternalStreaming = externalStreaming ?? Active;
            Enable4K = enable4K;
            Enable4KScreenSharing = enable4KScreenSharing;
            EnableRemoteControl = enableRemoteControl;
            EnableCustomLogo = enableCustomLogo;
            EnableCreateConferencePermission = enableCreateConferencePermission;
            EnableHidingKickInitiator = enableHidingKickInitiator;
            RestrictFreeConferencesDuration = restrictFreeConferencesDuration;
        }

        /// <summary>
        /// Starts unlimited. Only Create(limit, options) sets it, from the limit, and SystemModify
        /// does not copy it.
        /// </summary>
        public NumberLimit MaxConferenceDurationMinutes { get; set; } = NumberLimit.Unlimited;

        /// <summary>
        /// The three counts hold null for no limit; for example, a limit of 50 users is stored as
        /// 50, and an unlimited count as null.
        /// </summary>
        public int? MaxConferenceUsersCount { get; set; }
        public int? MaxAllConferencesUsersCount { get; set; }
        public int? MaxConferencesCount { get; set; }
        public string? PreferredVideoCodec { get; set; }
        /// <summary>
        /// EnableP2P, ForceTurnTcp, the three Xmpp paths, UpscalePercent, UseAssumedBwe, the SIP
        /// camera and codec fields, ScreenSharePreferredCodec and UseKonturNoiseCancellation are
        /// not constructor parameters. They get values from the initializer in Create(limit,
        /// options), from JSON setters or from direct assignment.
        /// </summary>
        public bool EnableP2P { get; set; }
        public bool ForceTurnTcp { get; set; }
        public string? XmppDomain { get; set; }
        public string? XmppPath { get; set; }
        public string? XmppStreamPath { get; set; }
        public bool EnableCalls { get; set; }
        public bool EnableDomainBranding { get; set; }
        public int? UpscalePercent { get; set; }
        public bool UseAssumedBwe { get; set; }
        public int? MaxScreenShareBitrate { get; set; }
        public int? MaxSipCameraBitrate { get; set; }
        public string? PreferredSipVideoCodec { get; set; }
        public string? ScreenSharePreferredCodec { get; set; }
        public bool EnableRemoteControl { get; set; }
        public bool DisableStreamAdvertisement { get; set; }
        public bool FeedbackWhenLeaving { get; set; }
        public bool EnableMultiScreenSharing { get; set; }
        public bool EnableSessionHalls { get; set; }
        public bool EnableAnonymousDisabling { get; set; }
        public bool EnableAnonymousRoomAccessExpiresReminder { get; set; }
        public bool EnablePolls { get; set; }

        /// <summary>
        /// Holds both the limit's availability and the user's on/off flag for external streaming;
        /// CreateLimit reads its Available and CreateOptions its Enabled.
        /// </summary>
        [NoFeatureIdentity]
        public FeatureSettings ExternalStreaming { get; set; }

        public bool Enable4K { get; set; }
        public bool Enable4KScreenSharing { get; set; }
        public bool UseKonturNoiseCancellation { get; set; }
        /// <summary>
        /// These four flags come from options in Create(limit, options), and SystemModify also
        /// copies them from the other settings object.
        /// </summary>
        public bool EnableCustomLogo { get; set; }
        public bool EnableCreateConferencePermission { get; set; }
        public bool EnableHidingKickInitiator { get; set; }
        public bool RestrictFreeConferencesDuration { get; set; }

        public static ConferencingFeatureSettings Create(bool available,
                                                         bool enabled,
                                                         int? maxConferenceUsersCount = null,
                                                         int? maxAllConferencesUsersCount = null,
                                                         int? maxConferencesCount = null,
                                                         int? maxScreenShareBitrate = null,
                                                         string? preferredVideoCodec = null,
                                                         bool enableDomainBranding = false,
                                                         bool enableCalls = false,
                                                         bool disableStreamAdvertisement = false,
                                                         bool feedbackWhenLeaving = true,
                                                         bool enableMultiScreenSharing = true,
                                                         bool enableSessionHalls = true,
                                                         bool enableAnonymousDisabling = true,
                                                         bool enableAnonymousRoomAccessExpiresReminder = true,
                                                         bool enablePolls = true,
                                                         FeatureSettings? externalStreaming = null,
                                                         bool enable4K = true,
                                                         bool enable4KScreenSharing = true,
                                                         bool enableRemoteControl = true,
                                                         bool enableCustomLogo = false,
                                                         bool enableCreateConferencePermission = false,
                                                         bool enableHidingKickInitiator = false,
                                                         bool restrictFreeConferencesDuration = false)
        {
            // Public route to the internal constructor, with the same parameters and defaults.
            return new ConferencingFeatureSettings(available, enabled, maxConferenceUsersCount, maxAllConferencesUsersCount, maxConferencesCount, maxScreenShareBitrate, preferredVideoCodec, enableDomainBranding, enableCalls, disableStreamAdvertisement, feedbackWhenLeaving, enableMultiScreenSharing, enableSessionHalls, enableAnonymousDisabling, enableAnonymousRoomAccessExpiresReminder, enablePolls, externalStreaming, enable4K, enable4KScreenSharing, enableRemoteControl, enableCustomLogo, enableCreateConferencePermission, enableHidingKickInitiator, restrictFreeConferencesDuration);
        }

        public static ConferencingFeatureSettings CreateDefault()
        {
            // Available and enabled, with everything else at the constructor defaults, including
            // ExternalStreaming set to Active.
            return new ConferencingFeatureSettings(true, true);
        }

        public static ConferencingFeatureSettings Create(bool enabled)
        {
            // Always available; the caller chooses only whether it is enabled.
            return new ConferencingFeatureSettings(true, enabled);
        }

        public override void SystemModify(FeatureSettings settings)
        {
            // The cast throws InvalidCastException if settings is another FeatureSettings type, so
            // callers must pass conferencing settings.
            var conferencingFeatureSettings = (ConferencingFeatureSettings)settings;
            // Copies the counts, the codec, ForceTurnTcp and the capability flags.
            // MaxConferenceDurationMinutes, EnableP2P, the Xmpp paths, UpscalePercent,
            // UseAssumedBwe, the SIP and screen-share codec fields and UseKonturNoiseCancellation
            // keep their current values.
            MaxConferenceUsersCount = conferencingFeatureSettings.MaxConferenceUsersCount;
            MaxAllConferencesUsersCount = conferencingFeatureSettings.MaxAllConferencesUsersCount;
            MaxConferencesCount = conferencingFeatureSettings.MaxConferencesCount;
            MaxScreenShareBitrate = conferencingFeatureSettings.MaxScreenShareBitrate;
            PreferredVideoCodec = conferencingFeatureSettings.PreferredVideoCodec;
            ForceTurnTcp = conferencingFeatureSettings.ForceTurnTcp;
            EnableDomainBranding = conferencingFeatureSettings.EnableDomainBranding;
            EnableCalls = conferencingFeatureSettings.EnableCalls;
            DisableStreamAdvertisement = conferencingFeatureSettings.DisableStreamAdvertisement;
            EnableMultiScreenSharing = conferencingFeatureSettings.EnableMultiScreenSharing;
            EnableSessionHalls = conferencingFeatureSettings.EnableSessionHalls;
            EnableAnonymousDisabling = conferencingFeatureSettings.EnableAnonymousDisabling;
            EnableAnonymousRoomAccessExpiresReminder = conferencingFeatureSettings.EnableAnonymousRoomAccessExpiresReminder;
            EnablePolls = conferencingFeatureSettings.EnablePolls;
            // Assigned by reference, so afterwards both objects share one ExternalStreaming
            // instance and a later Modify on either changes it for both.
            ExternalStreaming = conferencingFeatureSettings.ExternalStreaming;
            Enable4K = conferencingFeatureSettings.Enable4K;
            Enable4KScreenSharing = conferencingFeatureSettings.Enable4KScreenSharing;
            EnableRemoteControl = conferencingFeatureSettings.EnableRemoteControl;
            FeedbackWhenLeaving = conferencingFeatureSettings.FeedbackWhenLeaving;
            EnableCustomLogo = conferencingFeatureSettings.EnableCustomLogo;
            EnableCreateConferencePermission = conferencingFeatureSettings.EnableCreateConferencePermission;
            EnableHidingKickInitiator = conferencingFeatureSettings.EnableHidingKickInitiator;
            RestrictFreeConferencesDuration = conferencingFeatureSettings.RestrictFreeConferencesDuration;
            base.SystemModify(settings);
        }

        /// <summary>
        /// Changes only the user-facing switches: Enabled directly and the nested
        /// external-streaming flag through its own Modify. Available and the limit fields stay as
        /// they are.
        /// </summary>
        public void Modify(bool enabled, bool externalStreaming)
        {
            Enabled = enabled;
            ExternalStreaming.Modify(externalStreaming);
        }

        public static ConferencingFeatureSettings Create(ConferencingFeatureLimit limit, ConferencingFeatureOptions options)
        {
            // Each field comes from one side. Tariff capabilities come from the limit: counts,
            // branding, calls, multi-screen sharing, session halls, anonymous disabling, polls,
            // 4K, remote control, P2P, duration and external-streaming availability. Preferences
            // come from options.
            return new(available: limit.Available,
                       enabled: options.Enabled,
                       maxConferenceUsersCount: limit.MaxConferenceUsersCount is {IsUnlimited: false, Limit: var maxConferenceUsersCount} ? maxConferenceUsersCount : null,
                       maxAllConferencesUsersCount: limit.MaxAllConferencesUsersCount is {IsUnlimited: false, Limit: var maxAllConferencesUsersCount} ? maxAllConferencesUsersCount : null,
                       maxConferencesCount: limit.MaxConferencesCount is {IsUnlimited: false, Limit: var maxConferencesCount} ? maxConferencesCount : null,
                       maxScreenShareBitrate: options.MaxScreenShareBitrate,
                       preferredVideoCodec: options.PreferredVideoCodec,
                       enableDomainBranding: limit.EnableDomainBranding,
                       enableCalls: limit.EnableCalls,
                       disableStreamAdvertisement: options.DisableStreamAdvertisement,
                       feedbackWhenLeaving: options.FeedbackWhenLeaving,
                       enableMultiScreenSharing: limit.EnableMultiScreenSharing,
                       enableSessionHalls: limit.EnableSessionHalls,
                       enableAnonymousDisabling: limit.EnableAnonymousDisabling,
                       enableAnonymousRoomAccessExpiresReminder: options.EnableAnonymousRoomAccessExpiresReminder,
                       enablePolls: limit.EnablePolls,
                       externalStreaming: new FeatureSettings(available: limit.ExternalStreamingAvailable, enabled: options.ExternalStreaming.Enabled), enable4K: limit.Enable4K,
                       enable4KScreenSharing: limit.Enable4KScreenSharing,
                       enableRemoteControl: limit.EnableRemoteControl,
                       enableCustomLogo: false,
                       enableCreateConferencePermission: false,
                       enableHidingKickInitiator: false,
                       restrictFreeConferencesDuration: false)
            {
                // The initializer sets the fields the constructor does not take, plus the four
                // permission-style flags from options.
                EnableP2P = limit.EnableP2P,
                XmppDomain = options.XmppDomain,
                XmppPath = options.XmppPath,
                XmppStreamPath = options.XmppStreamPath,
                UpscalePercent = options.UpscalePercent,
                UseAssumedBwe = options.UseAssumedBwe,
                ForceTurnTcp = options.ForceTurnTcp,
                MaxSipCameraBitrate = options.MaxSipCameraBitrate,
                PreferredSipVideoCodec = options.PreferredSipVideoCodec,
                ScreenSharePreferredCodec = options.ScreenSharePreferredCodec,
                UseKonturNoiseCancellation = options.UseKonturNoiseCancellation,
                EnableCustomLogo = options.EnableCustomLogo,
                EnableCreateConferencePermission = options.EnableCreateConferencePermission,
                EnableHidingKickInitiator = options.EnableHidingKickInitiator,
                MaxConferenceDurationMinutes = limit.MaxConferenceDurationMinutes,
                RestrictFreeConferencesDuration = options.RestrictFreeConferencesDuration,
            };
        }

        /// <summary>
        /// Uses the full options constructor so every preference carries over, ForceTurnTcp
        /// included; calling Create with the matching limit and CreateOptions() gives back the same
        /// option-side fields.
        /// </summary>
        public ConferencingFeatureOptions CreateOptions()
        {
            return new ConferencingFeatureOptions(enabled: Enabled,
                                                  xmppDomain: XmppDomain,
                                                  xmppPath: XmppPath,
                                                  xmppStreamPath: XmppStreamPath,
                                                  preferredVideoCodec: PreferredVideoCodec,
                                                  upscalePercent: UpscalePercent,
                                                  useAssumedBwe: UseAssumedBwe,
                                                  maxScreenShareBitrate: MaxScreenShareBitrate,
                                                  maxSipCameraBitrate: MaxSipCameraBitrate,
                                                  preferredSipVideoCodec: PreferredSipVideoCodec,
                                                  screenSharePreferredCodec: ScreenSharePreferredCodec,
                                                  disableStreamAdvertisement: DisableStreamAdvertisement,
                                                  feedbackWhenLeaving: FeedbackWhenLeaving,
                                                  enableAnonymousRoomAccessExpiresReminder: EnableAnonymousRoomAccessExpiresReminder,
                                                  useKonturNoiseCancellation: UseKonturNoiseCancellation,
                                                  externalStreaming: new FeatureOptions(enabled: ExternalStreaming.Enabled),
                                                  enableCustomLogo: EnableCustomLogo,
                                                  enableCreateConferencePermission: EnableCreateConferencePermission,
                                                  enableHidingKickInitiator: EnableHidingKickInitiator,
                                                  restrictFreeConferencesDuration: RestrictFreeConferencesDuration,
                                                  forceTurnTcp: ForceTurnTcp);
        }

        /// <summary>
        /// Carries only capability fields, including EnableP2P and the nested
        /// ExternalStreaming.Available; the preferences stay with CreateOptions.
        /// </summary>
        public ConferencingFeatureLimit CreateLimit()
        {
            // Rebuilds the tariff side; NumberLimit.FromNumber is the inverse of the
            // null-for-unlimited mapping in Create. MaxConferenceDurationMinutes is carried
            // back as is.
            var conferencingFeatureLimit = new ConferencingFeatureLimit()
            {
                Available = Available,
                MaxConferenceUsersCount = NumberLimit.FromNumber(MaxConferenceUsersCount),
                MaxAllConferencesUsersCount = NumberLimit.FromNumber(MaxAllConferencesUsersCount),
                MaxConferencesCount = NumberLimit.FromNumber(MaxConferencesCount),
                EnableDomainBranding = EnableDomainBranding,
                EnableCalls = EnableCalls,
                EnableMultiScreenSharing = EnableMultiScreenSharing,
                EnableSessionHalls = EnableSessionHalls,
                EnableAnonymousDisabling = EnableAnonymousDisabling,
                EnablePolls = EnablePolls,
                ExternalStreamingAvailable = ExternalStreaming.Available,
                Enable4K = Enable4K,
                Enable4KScreenSharing = Enable4KScreenSharing,
                EnableRemoteControl = EnableRemoteControl,
                EnableP2P = EnableP2P,
                MaxConferenceDurationMinutes = MaxConferenceDurationMinutes
            };
            return conferencingFeatureLimit;
        }
    }
}

/*
 * Holds kiosk feature state by merging two sides. A KioskFeatureLimit supplies Available and
 * MaxKioskCount, and KioskFeatureOptions supplies Enabled and the remaining kiosk values.
 * Create(limit, options) joins them, CreateLimit and CreateOptions split a settings object back
 * into the two sides, and the Create overload with loose values fills null arguments with
 * defaults. Setters are private or protected, so after construction values change only through
 * SystemModify, SetMaxKioskCount and the base-class methods.
 */
using System.Text.Json.Serialization;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    [FeatureIdentity(FeatureType.Kiosk, productType: ProductType.Vcs)]
    public class KioskFeatureSettings : FeatureSettings, IFeatureSettings<KioskFeatureSettings, KioskFeatureLimit, KioskFeatureOptions>
    {
        /// <summary>
        /// Stores every argument as given, with no range or null checks, so a negative count or a
        /// null list passes straight through. The Create methods and CreateDefault are where
        /// defaults get chosen.
        /// </summary>
        [JsonConstructor]
        internal KioskFeatureSettings(bool available,
                                      bool enabled,
                                      int maxKioskCount,
                                      bool sendActiveNotification,
                                      bool sendInactiveNotification,
                                      List<KioskNotificationUnit> statusNotificationUnits,
                                      bool groupsEnabled,
                                      bool redesignEnabled,
                                      bool keepKioskToken,
                                      bool useShortHeartbeatRate,
                                      bool replaceLaunchUrlAvailable,
                                      string? newLaunchUrl,
                                      bool videoCaptureWithSoundAlways,
                                      bool incomingCallDisabled,
                                      bool kioskCodeInConferenceAvailable,
                                      bool conferenceAutoExitSettingAvailable) : base(available, enabled)
        {
            MaxKioskCount = maxKioskCount;
            SendActiveNotification = sendActiveNotification;
            SendInactiveNotification = sendInactiveNotification;
            // The reference is kept, not copied. When this constructor is called from
            // Create(limit, options), the settings and the options object share one list.
            StatusNotificationUnits = statusNotificationUnits;
            GroupsEnabled = groupsEnabled;
            RedesignEnabled = redesignEnabled;
            KeepKioskToken = keepKioskToken;
            UseShortHeartbeatRate = useShortHeartbeatRate;
            ReplaceLaunchUrlAvailable = replaceLaunchUrlAvailable;
            NewLaunchUrl = newLaunchUrl;
            VideoCaptureWithSoundAlways = videoCaptureWithSoundAlways;
            IncomingCallDisabled = incomingCallDisabled;
            KioskCodeInConferenceAvailable = kioskCodeInConferenceAvailable;
            ConferenceAutoExitSettingAvailable = conferenceAutoExitSettingAvailable;
        }

        /// <summary>
        /// Belongs to the limit side: CreateLimit sends it out together with Available. After
        /// construction, only SetMaxKioskCount and SystemModify change it.
        /// </summary>
        public int MaxKioskCount { get; private set; }
        public bool SendActiveNotification { get; private set; }
        public bool SendInactiveNotification { get; private set; }
        public List<KioskNotificationUnit> StatusNotificationUnits { get; private set; }
        public bool GroupsEnabled { get; private set; }
        public bool RedesignEnabled { get; private set; }
        public bool KeepKioskToken { get; private set; }
        public bool UseShortHeartbeatRate { get; private set; }
        public bool ReplaceLaunchUrlAvailable { get; private set; }
        public string? NewLaunchUrl { get; private set; }
        public bool VideoCaptureWithSoundAlways { get; private set; }
        public bool IncomingCallDisabled { get; private set; }
        public bool KioskCodeInConferenceAvailable { get; private set; }
        public bool ConferenceAutoExitSettingAvailable { get; private set; }

        /// <summary>
        /// Copies kiosk values from another KioskFeatureSettings, then lets the base class copy
        /// Available and Enabled. A settings object of any other type makes the cast throw
        /// InvalidCastException before anything changes. A null argument throws
        /// NullReferenceException at the first property read.
        /// </summary>
        public override void SystemModify(FeatureSettings settings)
        {
            var kioskSettings = (KioskFeatureSettings)settings;

            MaxKioskCount = kioskSettings.MaxKioskCount;
            SendActiveNotification = kioskSettings.SendActiveNotification;
            SendInactiveNotification = kioskSettings.SendInactiveNotification;
            // Takes the other object's list reference, so afterwards both settings objects share
            // one list and a change through either is seen by both.
            StatusNotificationUnits = kioskSettings.StatusNotificationUnits;
            GroupsEnabled = kioskSettings.GroupsEnabled;
            RedesignEnabled = kioskSettings.RedesignEnabled;
            KeepKioskToken = kioskSettings.KeepKioskToken;
            UseShortHeartbeatRate = kioskSettings.UseShortHeartbeatRate;
            IncomingCallDisabled = kioskSettings.IncomingCallDisabled;
            KioskCodeInConferenceAvailable = kioskSettings.KioskCodeInConferenceAvailable;
            ConferenceAutoExitSettingAvailable = kioskSettings.ConferenceAutoExitSettingAvailable;

            // Copies Available and Enabled last. The order does not change the result, because
            // every step reads from the same source object.
            base.SystemModify(settings);
        }

        /// <summary>
        /// Builds settings from loose values. A null maxKioskCount becomes 1, null notification
        /// flags become false, and a null unit list becomes a new empty list. The remaining flags
        /// default to false and newLaunchUrl to null. For example, Create(true, true, null) gives
        /// an active kiosk with MaxKioskCount 1, no notification units and every other flag false.
        /// </summary>
        public static KioskFeatureSettings Create(bool available,
                                                  bool enabled,
                                                  int? maxKioskCount,
                                                  bool? sendActiveNotification = null,
                                                  bool? sendInactiveNotification = null,
                                                  List<KioskNotificationUnit>? statusNotificationUnits = null,
                                                  bool groupsEnabled = false,
                                                  bool redesignEnabled = false,
                                                  bool keepKioskToken = false,
                                                  bool useShortHeartbeatRate = false,
                                                  bool replaceLaunchUrlAvailable = false,
                                                  string? newLaunchUrl = null,
                                                  bool videoCaptureWithSoundAlways = false,
                                                  bool incomingCallDisabled = false,
                                                  bool kioskCodeInConferenceAvailable = false,
                                                  bool conferenceAutoExitSettingAvailable = false)
        {
            return new KioskFeatureSettings(available,
                                            enabled,
                                            maxKioskCount ?? 1,
                                            sendActiveNotification ?? false,
                                            sendInactiveNotification ?? false,
                                            statusNotificationUnits ?? [],
                                            groupsEnabled,
                                            redesignEnabled,
                                            keepKioskToken,
                                            useShortHeartbeatRate,
                                            replaceLaunchUrlAvailable,
                                            newLaunchUrl,
                                            videoCaptureWithSoundAlways,
                                            incomingCallDisabled,
                                            kioskCodeInConferenceAvailable,
                                            conferenceAutoExitSettingAvailable
            );
        }

        /// <summary>
        /// Sets the count exactly as given, with no range check, and leaves every other value
        /// unchanged.
        /// </summary>
        public void SetMaxKioskCount(int maxKioskCount)
        {
            MaxKioskCount = maxKioskCount;
        }

        /// <summary>
        /// Gives the same values as Create(true, true, null): available and enabled, one kiosk, an
        /// empty unit list, every other flag false and no launch URL, so the feature starts active.
        /// </summary>
        public static KioskFeatureSettings CreateDefault()
        {
            return new KioskFeatureSettings(
                available: true,
                enabled: true,
                maxKioskCount: 1,
                sendActiveNotification: false,
                sendInactiveNotification: false,
                statusNotificationUnits: [],
                groupsEnabled: false,
                redesignEnabled: false,
                keepKioskToken: false,
                useShortHeartbeatRate: false,
                replaceLaunchUrlAvailable: false,
                newLaunchUrl: null,
                videoCaptureWithSoundAlways: false,
                incomingCallDisabled: false,
                kioskCodeInConferenceAvailable: false,
                conferenceAutoExitSettingAvailable: false
            );
        }

        /// <summary>
        /// Takes Available and MaxKioskCount from the limit, and Enabled plus every other kiosk
        /// value from the options. Nothing is defaulted here, so a null StatusNotificationUnits in
        /// the options stays null in the settings.
        /// </summary>
        public static KioskFeatureSettings Create(KioskFeatureLimit limit, KioskFeatureOptions options)
        {
            return new KioskFeatureSettings(limit.Available,
                                            options.Enabled,
                                            limit.MaxKioskCount,
                                            options.SendActiveNotification,
                                            options.SendInactiveNotification,
                                            options.StatusNotificationUnits,
                                            options.GroupsEnabled,
                                            options.RedesignEnabled,
                                            options.KeepKioskToken,
                                            options.UseShortHeartbeatRate,
                                            options.ReplaceLaunchUrlAvailable,
                                            options.NewLaunchUrl,
                                            options.VideoCaptureWithSoundAlways,
                                            options.IncomingCallDisabled,
                                            options.KioskCodeInConferenceAvailable,
                                            options.ConferenceAutoExitSettingAvailable);
        }

        /// <summary>
        /// Carries Enabled and the thirteen option values into a new options object, passing the
        /// same list reference. Available and MaxKioskCount are left to CreateLimit.
        /// </summary>
        public KioskFeatureOptions CreateOptions()
        {
            return new KioskFeatureOptions(
                Enabled,
                SendActiveNotification,
                SendInactiveNotification,
                StatusNotificationUnits,
                GroupsEnabled,
                RedesignEnabled,
                KeepKioskToken,
                UseShortHeartbeatRate,
                ReplaceLaunchUrlAvailable,
                NewLaunchUrl,
                VideoCaptureWithSoundAlways,
                IncomingCallDisabled,
                KioskCodeInConferenceAvailable,
                ConferenceAutoExitSettingAvailable);
        }

        /// <summary>
        /// Only Available and MaxKioskCount go to the limit, which matches what Create(limit,
        /// options) reads from it.
        /// </summary>
        public KioskFeatureLimit CreateLimit()
        {
            return new KioskFeatureLimit(Available, MaxKioskCount);
        }
    }
}

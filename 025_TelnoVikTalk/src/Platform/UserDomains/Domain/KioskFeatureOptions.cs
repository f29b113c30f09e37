/*
 * Holds the kiosk options that sit beside a kiosk limit: the base Enabled flag plus notification,
 * group, redesign, token, heartbeat, launch URL, video capture, incoming call, kiosk code and auto
 * exit settings. Each primary-constructor parameter seeds the property with the matching name.
 * Several properties have private setters, so outside code changes them only by building a new
 * instance.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class KioskFeatureOptions(
    bool enabled,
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
    bool conferenceAutoExitSettingAvailable)
    : FeatureOptions(enabled), IFeatureOptions<KioskFeatureOptions>
{
    public bool SendActiveNotification { get; set; } = sendActiveNotification;
    public bool SendInactiveNotification { get; set; } = sendInactiveNotification;
    /// <summary>
    /// The list passed in is stored by reference, not copied, so the caller and this object share
    /// one list and see each other's changes.
    /// </summary>
    public List<KioskNotificationUnit> StatusNotificationUnits { get; set; } = statusNotificationUnits;
    public bool GroupsEnabled { get; set; } = groupsEnabled;
    public bool RedesignEnabled { get; set; } = redesignEnabled;
    public bool KeepKioskToken { get; set; } = keepKioskToken;
    public bool UseShortHeartbeatRate { get; set; } = useShortHeartbeatRate;
    public bool ReplaceLaunchUrlAvailable { get; private set; } = replaceLaunchUrlAvailable;
    public string? NewLaunchUrl { get; private set; } = newLaunchUrl;
    public bool VideoCaptureWithSoundAlways { get; private set; } = videoCaptureWithSoundAlways;
    public bool IncomingCallDisabled { get; private set; } = incomingCallDisabled;
    public bool KioskCodeInConferenceAvailable { get; private set; } = kioskCodeInConferenceAvailable;
    public bool ConferenceAutoExitSettingAvailable { get; set; } = conferenceAutoExitSettingAvailable;

    /// <summary>
    /// Every flag is false except Enabled, which is true. NewLaunchUrl is null and
    /// StatusNotificationUnits is a new empty list.
    /// </summary>
    public static KioskFeatureOptions CreateDefault()
    {
        return new KioskFeatureOptions(
            enabled: true,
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
}

/*
 * Gathers every kiosk setting into one object: scalar options are nullable, and the audio, video,
 * support, check-in and screen settings are nested objects handed to Create. Create copies each
 * argument to its property one-to-one, and the nested sections are stored as references to the
 * caller's objects. Properties have private setters, so the only change made here after
 * construction is UpdatePreferredDevices. It pushes device choices into whichever nested sections
 * exist, and holders of those same section objects see the change.
 */
using TelnoVik.Talk.Kiosk.Models;

namespace TelnoVik.Talk.Kiosk.Domain;

public class KioskConfiguration
{
    /// <summary>
    /// Every parameter is optional: updatesChannel defaults to "latest" and the rest to null, so a
    /// bare Create() sets only that channel. The parameters audioSettings, videoSettings,
    /// supportSettings, checkInSettings and screensSettings fill the Audio, Video, Support, CheckIn
    /// and Screens properties.
    /// </summary>
    public static KioskConfiguration Create(bool? autoLaunch = null,
                                            bool? canClose = null,
                                            bool? autoUpdate = null,
                                            int? confirmActivitySeconds = null,
                                            int? idleTimeoutMinutes = null,
                                            int? prolongIdleMinutes = null,
                                            bool? windowMode = null,
                                            string[]? wallpaperKeys = null,
                                            string[]? screensaverKeys = null,
                                            int? waitScreensaverShow = null,
                                            bool? useSecondScreenForScreenShare = null,
                                            Theme? theme = null,
                                            KioskAudioSettings? audioSettings = null,
                                            KioskVideoSettings? videoSettings = null,
                                            string updatesChannel = "latest",
                                            bool? autoPip = null,
                                            bool? noToolbars = null,
                                            bool? joinLeaveNotifications = null,
                                            KioskSupportSettings? supportSettings = null,
                                            bool? hideParticipantsWithoutVideo = null,
                                            bool? hideParticipantLabels = null,
                                            KioskDrink[]? drinks = null,
                                            bool? isFastReservationEnabled = null,
                                            KioskCheckInSettings? checkInSettings = null,
                                            bool? hideForBooking = null,
                                            KioskScreensSettings? screensSettings = null)
    {
        return new KioskConfiguration
            {
                AutoLaunch = autoLaunch,
                CanClose = canClose,
                AutoUpdate = autoUpdate,
                ConfirmActivitySeconds = confirmActivitySeconds,
                IdleTimeoutMinutes = idleTimeoutMinutes,
                ProlongIdleMinutes = prolongIdleMinutes,
                WindowMode = windowMode,
                WallpaperKeys = wallpaperKeys,
                ScreensaverKeys = screensaverKeys,
                WaitScreensaverShow = waitScreensaverShow,
                Theme = theme,
                Audio = audioSettings,
                Video = videoSettings,
                UseSecondScreenForScreenShare = useSecondScreenForScreenShare,
                UpdatesChannel = updatesChannel,
                AutoPip = autoPip,
                JoinLeaveNotifications = joinLeaveNotifications,
                NoToolbars = noToolbars,
                Support = supportSettings,
                HideParticipantsWithoutVideo = hideParticipantsWithoutVideo,
                HideParticipantLabels = hideParticipantLabels,
                Drinks = drinks,
                IsFastReservationEnabled = isFastReservationEnabled,
                CheckIn = checkInSettings,
                HideForBooking = hideForBooking,
                Screens = screensSettings
            };
    }

    /// <summary>
    /// Leaves every property at its default, UpdatesChannel included as null; code outside the
    /// assembly cannot call it and goes through Create.
    /// </summary>
    internal KioskConfiguration()
    {
    }

    public bool? AutoLaunch { get; private set; }
    public bool? CanClose { get; private set; }
    /// <summary>
    /// The only string setting typed as non-nullable; Create fills it with "latest" unless the
    /// caller passes another channel.
    /// </summary>
    public string UpdatesChannel { get; private set; }
    public bool? AutoUpdate { get; private set; }
    public int? IdleTimeoutMinutes { get; private set; }
    public int? ProlongIdleMinutes { get; private set; }
    public int? ConfirmActivitySeconds { get; private set; }
    public Theme? Theme { get; private set; }
    public string[]? WallpaperKeys { get; private set; }
    public string[]? ScreensaverKeys { get; private set; }
    public int? WaitScreensaverShow { get; private set; }
    public bool? WindowMode { get; private set; }
    public KioskAudioSettings? Audio { get; private set; }
    public KioskVideoSettings? Video { get; private set; }
    public bool? UseSecondScreenForScreenShare { get; private set; }
    public bool? AutoPip { get; private set; }
    public bool? NoToolbars { get; private set; }
    public bool? JoinLeaveNotifications { get; private set; }
    public KioskSupportSettings? Support { get; private set; }
    public bool? HideParticipantsWithoutVideo { get; private set; }
    public bool? HideParticipantLabels { get; private set; }
    public KioskDrink[]? Drinks { get; private set; }
    public bool? IsFastReservationEnabled { get; private set; }
    public KioskCheckInSettings? CheckIn { get; private set; }
    public KioskScreensSettings? Screens { get; private set; }
    public bool? HideForBooking { get; private set; }

    /// <summary>
    /// Null sections are skipped by the null-conditional calls, so a configuration without Audio
    /// drops the preferred mic and speaker instead of creating a section. The argument is only
    /// dereferenced when a section exists, so a null argument throws NullReferenceException only if
    /// at least one of Audio, Video or Screens is set.
    /// </summary>
    public void UpdatePreferredDevices(KioskPreferredDevices kioskPreferredDevices)
    {
        // Mic and speaker go to audio, camera and video capture to video, and the embedded
        // controller screen to screens; each call gets only its own values.
        Audio?.UpdatePreferred(kioskPreferredDevices.PreferredMic, kioskPreferredDevices.PreferredSpeaker);
        Video?.UpdatePreferred(kioskPreferredDevices.PreferredCamera, kioskPreferredDevices.PreferredVideoCapture);
        Screens?.UpdateEmbeddedControllerScreen(kioskPreferredDevices.EmbeddedControllerScreen);
    }
}

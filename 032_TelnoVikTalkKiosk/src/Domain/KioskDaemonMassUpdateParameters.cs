/*
 * Holds the values for changing the settings of many kiosks in one operation, along with the
 * nested audio, video and screen option types it uses. Nearly every setting is nullable, so a null
 * can be told apart from false or zero; what each null means is decided by the code that reads
 * these objects. The audio and video types carry data-annotation attributes that limit the video
 * resolution and the speaker volume when they are validated.
 */
using System.ComponentModel.DataAnnotations;


using TelnoVik.Talk.Kiosk.Models.Screensaver;
using TelnoVik.Talk.Kiosk.Models;

namespace TelnoVik.Talk.Kiosk.Domain
{
    public class KioskDaemonMassUpdateParameters
    {
        /// <summary>
        /// Assigns every argument to its property unchanged. It does no validation, and the arrays
        /// are not copied.
        /// </summary>
        public KioskDaemonMassUpdateParameters(
            KioskMassUpdateAudioSettings audio,
            KioskMassUpdateVideoSettings video,
            string updatesChannel,
            bool? autoUpdate,
            bool? useSecondScreenForScreenShare,
            bool? autoLaunch,
            bool? canClose,
            bool? autoPip,
            bool? noToolbars,
            bool? joinLeaveNotifications,
            bool? ignoreMassUpdate,
            string[] wallpaperKeys,
            string[] screensaverKeys,
            int? waitScreensaverShow,
            KioskSupportSettings support,
            bool? hideParticipantsWithoutVideo,
            bool? hideParticipantLabels,
            KioskDrink[] drinks,
            bool? isFastReservationEnabled,
            KioskCheckInSettings checkIn,
            bool? hideForBooking,
            KioskMassUpdateScreensSettings screens
        )
        {
            Audio = audio;
            Video = video;
            UpdatesChannel = updatesChannel;
            AutoUpdate = autoUpdate;
            UseSecondScreenForScreenShare = useSecondScreenForScreenShare;
            AutoLaunch = autoLaunch;
            CanClose = canClose;
            AutoPip = autoPip;
            NoToolbars = noToolbars;
            JoinLeaveNotifications = joinLeaveNotifications;
            IgnoreMassUpdate = ignoreMassUpdate;
            WallpaperKeys = wallpaperKeys;
            ScreensaverKeys = screensaverKeys;
            WaitScreensaverShow = waitScreensaverShow;
            Support = support;
            HideParticipantsWithoutVideo = hideParticipantsWithoutVideo;
            HideParticipantLabels = hideParticipantLabels;
            Drinks = drinks;
            IsFastReservationEnabled = isFastReservationEnabled;
            CheckIn = checkIn;
            HideForBooking = hideForBooking;
            Screens = screens;
        }

        public KioskMassUpdateAudioSettings Audio { get; private set; }

        public KioskMassUpdateVideoSettings Video { get; private set; }

        public string UpdatesChannel { get; private set; }

        public bool? AutoUpdate { get; private set; }

        /// <summary>
        /// The same flag also exists inside Screens, and the two are set independently from
        /// separate constructor arguments.
        /// </summary>
        public bool? UseSecondScreenForScreenShare { get; private set; }

        public bool? AutoLaunch { get; private set; }

        public bool? CanClose { get; private set; }

        public bool? AutoPip { get; private set; }

        public bool? NoToolbars { get; private set; }

        public bool? JoinLeaveNotifications { get; private set; }

        public bool? IgnoreMassUpdate { get; private set; }

        /// <summary>
        /// Wallpaper and screensaver keys are stored as given, so a null array and an empty array
        /// stay distinct.
        /// </summary>
        public string[] WallpaperKeys { get; private set; }

        public string[] ScreensaverKeys { get; private set; }

        public int? WaitScreensaverShow { get; private set; }

        /// <summary>
        /// Get-only, so Support and Drinks can be set only by the constructor, while the other
        /// properties also have private setters.
        /// </summary>
        public KioskSupportSettings Support { get; }

        public bool? HideParticipantsWithoutVideo { get; private set; }

        public bool? HideParticipantLabels { get; private set; }

        public KioskDrink[] Drinks { get; }

        public bool? IsFastReservationEnabled { get; private set; }

        public KioskCheckInSettings CheckIn { get; private set; }

        public bool? HideForBooking { get; private set; }

        public KioskMassUpdateScreensSettings Screens { get; private set; }
    }

    /// <summary>
    /// Every field is nullable and has a public setter, so any subset can be filled.
    /// </summary>
    public class KioskMassUpdateVideoSettings
    {
        public bool? WideCamera { get; set; }

        public bool? StartMuted { get; set; }

        /// <summary>
        /// Validation accepts only 2160, 1080, 720 or null; a value such as 480 fails with the
        /// attached message.
        /// </summary>
        [AllowedValues(2160, 1080, 720, null, ErrorMessage = "Доступные разрешения видео: 2160, 1080, 720")]
        public int? SendVideoQuality { get; set; }
    }

    public class KioskMassUpdateAudioSettings
    {
        public bool? Agc { get; set; }

        public bool? Ns { get; set; }

        public bool? StartMuted { get; set; }

        /// <summary>
        /// Validation accepts 0 through 1 inclusive, so 0.5 passes and 1.2 fails. RangeAttribute
        /// treats a null volume as valid.
        /// </summary>
        [Range(0, 1, ErrorMessage = "Громкость звука должна быть в диапазоне от 0 до 1")]
        public float? DefaultSpeakerVolume { get; set; }
    }

    /// <summary>
    /// Pairs the two screen flags for a mass update. The init accessors also let an object
    /// initializer override the constructor's values.
    /// </summary>
    public class KioskMassUpdateScreensSettings
    {
        public KioskMassUpdateScreensSettings(bool? useSecondScreenForScreenShare, bool? embeddedControllerEnabled)
        {
            UseSecondScreenForScreenShare = useSecondScreenForScreenShare;
            EmbeddedControllerEnabled = embeddedControllerEnabled;
        }

        public bool? UseSecondScreenForScreenShare { get; init; }

        public bool? EmbeddedControllerEnabled { get; init; }
    }
}

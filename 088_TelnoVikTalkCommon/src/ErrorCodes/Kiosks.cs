using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Common.ErrorCodes;

public partial class ErrorCodes
{
    public static class Kiosks
    {
        /// <summary>
        /// Kiosk codes are unprefixed strings; the blank lines split them into daemon, group,
        /// control, notification, gadget, wallpaper, temp key and screensaver sets.
        /// </summary>
        public static readonly ErrorCode KioskForbidden = "KioskForbidden";
        public static readonly ErrorCode WrongTariff = "WrongTariff";

        /// <summary>
        /// Daemon lifecycle codes: activation, existence, disabled state and conference use.
        /// </summary>
        public static readonly ErrorCode DaemonNotActivated = "DaemonNotActivated";
        public static readonly ErrorCode DaemonNotFound = "DaemonNotFound";
        public static readonly ErrorCode DaemonAlreadyExists = "DaemonAlreadyExists";
        public static readonly ErrorCode DaemonDisabled = "DaemonDisabled";
        public static readonly ErrorCode CheckOutDisabled = "CheckOutDisabled";
        public static readonly ErrorCode DaemonAlreadyActivated = "DaemonAlreadyActivated";
        public static readonly ErrorCode DaemonInConference = "DaemonInConference";
        public static readonly ErrorCode ChangeStatus = "ChangeStatus";
        public static readonly ErrorCode UpdateFailed = "UpdateFailed";
        /// <summary>
        /// UserAlreadyExists has the same text as any other group's code of that name would, so the
        /// value alone does not say which feature raised it.
        /// </summary>
        public static readonly ErrorCode UserAlreadyExists = "UserAlreadyExists";
        public static readonly ErrorCode KioskUserNotFound = "KioskUserNotFound";
        public static readonly ErrorCode MassUpdate = "MassUpdate";

        public static readonly ErrorCode GroupMove = "GroupMove";

        public static readonly ErrorCode ControlType = "ControlType";
        public static readonly ErrorCode ControlsNotExist = "ControlsNotExist";

        /// <summary>
        /// Three codes cover a notification unit list that is wrong, empty, or holds empty
        /// elements.
        /// </summary>
        public static readonly ErrorCode NotificationUnit = "NotificationUnit";
        public static readonly ErrorCode NotificationUnitsEmpty = "NotificationUnitsEmpty";
        public static readonly ErrorCode NotificationUnitsHasEmptyElements = "NotificationUnitsHasEmptyElements";

        public static readonly ErrorCode GadgetNotFound = "GadgetNotFound";
        public static readonly ErrorCode GadgetUnknownType = "GadgetUnknownType";

        public static readonly ErrorCode GroupNotFound = "GroupNotFound";
        /// <summary>
        /// GroupCycle and GroupTooDeep cover the two ways a group hierarchy can be rejected.
        /// </summary>
        public static readonly ErrorCode GroupCycle = "GroupCycle";
        public static readonly ErrorCode GroupTooDeep = "GroupTooDeep";

        public static readonly ErrorCode WallpapersEmpty = "WallpapersEmpty";
        public static readonly ErrorCode WallpapersCount = "WallpapersCount";
        public static readonly ErrorCode WallpaperNotFound = "WallpaperNotFound";

        /// <summary>
        /// Temp key codes cover generation failure, unknown key and expired key.
        /// </summary>
        public static readonly ErrorCode TempKeyGenerating = "TempKeyGenerating";
        public static readonly ErrorCode TempKeyNotFound = "TempKeyNotFound";
        public static readonly ErrorCode TempKeyExpired = "TempKeyExpired";

        public static readonly ErrorCode ScreensaversEmpty = "ScreensaversEmpty";
        public static readonly ErrorCode ScreensaversCount = "ScreensaversCount";
        public static readonly ErrorCode ScreensaverNotFound = "ScreensaverNotFound";
        public static readonly ErrorCode ScreensaversForbidden = "ScreensaversForbidden";
        /// <summary>
        /// The property is plural but the string is singular ("KioskForceReloadForbidden"); the
        /// string is what clients receive.
        /// </summary>
        public static readonly ErrorCode KiosksForceReloadForbidden = "KioskForceReloadForbidden";
    }
}

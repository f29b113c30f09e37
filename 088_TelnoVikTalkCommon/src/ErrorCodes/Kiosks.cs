/*
 * Kiosk error codes grouped by area: access and tariff, daemons, bulk updates and group moves,
 * controls, notification units, gadgets, group hierarchy, wallpapers, temporary keys and
 * screensavers. Most fields alias members of ErrorCode.Kiosks. The rest are built from string
 * literals, and for those the literal text, not the field name, is what the code carries.
 */
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Common.ErrorCodes;

public partial class ErrorCodes
{
    public static class Kiosks
    {
        public static readonly ErrorCode KioskForbidden = ErrorCode.Kiosks.KioskForbidden;
        public static readonly ErrorCode WrongTariff = ErrorCode.Kiosks.WrongTariff;

        public static readonly ErrorCode DaemonNotActivated = ErrorCode.Kiosks.DaemonNotActivated;
        public static readonly ErrorCode DaemonNotFound = ErrorCode.Kiosks.DaemonNotFound;
        public static readonly ErrorCode DaemonAlreadyExists = ErrorCode.Kiosks.DaemonAlreadyExists;
        public static readonly ErrorCode DaemonDisabled = ErrorCode.Kiosks.DaemonDisabled;
        /// <summary>
        /// Built from a literal instead of taken from ErrorCode.Kiosks, as KioskUserNotFound is,
        /// and its text carries no Kiosk prefix.
        /// </summary>
        public static readonly ErrorCode CheckOutDisabled = "CheckOutDisabled";
        public static readonly ErrorCode DaemonAlreadyActivated = ErrorCode.Kiosks.DaemonAlreadyActivated;
        public static readonly ErrorCode DaemonInConference = ErrorCode.Kiosks.DaemonInConference;
        public static readonly ErrorCode ChangeStatus = ErrorCode.Kiosks.ChangeStatus;
        public static readonly ErrorCode UpdateFailed = ErrorCode.Kiosks.UpdateFailed;
        public static readonly ErrorCode UserAlreadyExists = ErrorCode.Kiosks.UserAlreadyExists;
        /// <summary>
        /// A literal whose text equals its field name, unlike KiosksForceReloadForbidden at the end
        /// of the class.
        /// </summary>
        public static readonly ErrorCode KioskUserNotFound = "KioskUserNotFound";
        public static readonly ErrorCode MassUpdate = ErrorCode.Kiosks.MassUpdate;

        public static readonly ErrorCode GroupMove = ErrorCode.Kiosks.GroupMove;

        public static readonly ErrorCode ControlType = ErrorCode.Kiosks.ControlType;
        public static readonly ErrorCode ControlsNotExist = ErrorCode.Kiosks.ControlsNotExist;

        public static readonly ErrorCode NotificationUnit = ErrorCode.Kiosks.NotificationUnit;
        public static readonly ErrorCode NotificationUnitsEmpty = ErrorCode.Kiosks.NotificationUnitsEmpty;
        public static readonly ErrorCode NotificationUnitsHasEmptyElements = ErrorCode.Kiosks.NotificationUnitsHasEmptyElements;

        public static readonly ErrorCode GadgetNotFound = ErrorCode.Kiosks.GadgetNotFound;
        public static readonly ErrorCode GadgetUnknownType = ErrorCode.Kiosks.GadgetUnknownType;

        public static readonly ErrorCode GroupNotFound = ErrorCode.Kiosks.GroupNotFound;
        public static readonly ErrorCode GroupCycle = ErrorCode.Kiosks.GroupCycle;
        public static readonly ErrorCode GroupTooDeep = ErrorCode.Kiosks.GroupTooDeep;

        public static readonly ErrorCode WallpapersEmpty = ErrorCode.Kiosks.WallpapersEmpty;
        public static readonly ErrorCode WallpapersCount = ErrorCode.Kiosks.WallpapersCount;
        public static readonly ErrorCode WallpaperNotFound = ErrorCode.Kiosks.WallpaperNotFound;

        /// <summary>
        /// From here to the end every code is a string literal. The temp-key and screensaver texts
        /// equal their field names and carry no Kiosk prefix.
        /// </summary>
        public static readonly ErrorCode TempKeyGenerating = "TempKeyGenerating";
        public static readonly ErrorCode TempKeyNotFound = "TempKeyNotFound";
        public static readonly ErrorCode TempKeyExpired = "TempKeyExpired";

        public static readonly ErrorCode ScreensaversEmpty = "ScreensaversEmpty";
        public static readonly ErrorCode ScreensaversCount = "ScreensaversCount";
        public static readonly ErrorCode ScreensaverNotFound = "ScreensaverNotFound";
        public static readonly ErrorCode ScreensaversForbidden = "ScreensaversForbidden";
        /// <summary>
        /// The field is named KiosksForceReloadForbidden, but its text is the singular
        /// KioskForceReloadForbidden. Matching the code by text therefore needs the singular form.
        /// </summary>
        public static readonly ErrorCode KiosksForceReloadForbidden = "KioskForceReloadForbidden";
    }
}

/*
 * Lists print service error codes as string constants, each equal to its own member name, for
 * comparing with codes such as ErrorInfo.ErrorCode.
 */
namespace KE.API.FSprinterV3.TransportObjects
{
    /// <summary>
    /// Plain strings rather than an enum, so a code not listed here still fits a string field and
    /// simply compares unequal to every constant.
    /// </summary>
    public class FSprinterErrorCodes
    {
        public const string AccessDenied = "AccessDenied";
        public const string GfvIsNotSupportedByMode = "GfvIsNotSupportedByMode";
        public const string ResolveFailed = "ResolveFailed";
        public const string UnknownContentType = "UnknownContentType";
        public const string UnknownSignatureType = "UnknownSignatureType";
        public const string BadContent = "BadContent";
        public const string UnknownGfv = "UnknownGfv";
        public const string GfvIsNotSupported = "GfvIsNotSupported";
        public const string ContentIsTooLarge = "ContentIsTooLarge";
        public const string UnknownRequestedResultType = "UnknownRequestedResultType";
        public const string IncompatibleRequestedResultType = "IncompatibleRequestedResultType";
        public const string DriveMetaNotFound = "DriveMetaNotFound";
        public const string DriveContentNotFound = "DriveContentNotFound";
        public const string TaskFailed = "TaskFailed";
        public const string UnknownTask = "UnknownTask";
        public const string TaskIsIncomplete = "TaskIsIncomplete";
        public const string SprinterError = "SprinterError";
        public const string KopfPrintError = "KopfPrintError";
        public const string HighlanderError = "HighlanderError";
        public const string InvalidPrintRequest = "InvalidPrintRequest";
    }
}

using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Common.ErrorCodes;

public partial class ErrorCodes
{
    public static class Common
    {
        /// <summary>
        /// Codes here are plain strings, so the same text in two groups cannot be told apart by its
        /// value; InvalidPageToken also appears under ClientsTelemetry.
        /// </summary>
        public static readonly ErrorCode EntityNotFound = "EntityNotFound";
        public static readonly ErrorCode UserNotFound = "UserNotFound";
        public static readonly ErrorCode UserTypeNotSupported = "UserTypeNotSupported";
        public static readonly ErrorCode FeatureNotSupported = "FeatureNotSupported";
        public static readonly ErrorCode FeatureDisabled = "FeatureDisabled";
        public static readonly ErrorCode UserIsNotModeratorOfTheRoom = "UserIsNotModeratorOfTheRoom";
        public static readonly ErrorCode AccessNotAllowed = "AccessNotAllowed";
        public static readonly ErrorCode ValidationError = "ValidationError";

        /// <summary>
        /// FetchingCriteriaError and InvalidPageToken are kept apart from the entity and access
        /// codes above.
        /// </summary>
        public static readonly ErrorCode FetchingCriteriaError = "FetchingCriteriaError";
        public static readonly ErrorCode InvalidPageToken = "InvalidPageToken";
    }
}

/*
 * General error codes shared across features. Each aliases the same-named member of
 * ErrorCode.Common, except InvalidPageToken, which borrows the ClientsTelemetry code.
 */
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Common.ErrorCodes;

public partial class ErrorCodes
{
    public static class Common
    {
        public static readonly ErrorCode EntityNotFound = ErrorCode.Common.EntityNotFound;
        public static readonly ErrorCode UserNotFound = ErrorCode.Common.UserNotFound;
        public static readonly ErrorCode UserTypeNotSupported = ErrorCode.Common.UserTypeNotSupported;
        public static readonly ErrorCode FeatureNotSupported = ErrorCode.Common.FeatureNotSupported;
        public static readonly ErrorCode FeatureDisabled = ErrorCode.Common.FeatureDisabled;
        public static readonly ErrorCode UserIsNotModeratorOfTheRoom = ErrorCode.Common.UserIsNotModeratorOfTheRoom;
        public static readonly ErrorCode AccessNotAllowed = ErrorCode.Common.AccessNotAllowed;
        public static readonly ErrorCode ValidationError = ErrorCode.Common.ValidationError;

        public static readonly ErrorCode FetchingCriteriaError = ErrorCode.Common.FetchingCriteriaError;
        /// <summary>
        /// Shares its value with ErrorCodes.ClientsTelemetry.InvalidPageToken, so a check against
        /// either field matches the same error.
        /// </summary>
        public static readonly ErrorCode InvalidPageToken = ErrorCode.ClientsTelemetry.InvalidPageToken;
    }
}

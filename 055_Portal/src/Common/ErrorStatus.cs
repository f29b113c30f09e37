/*
 * The members have no explicit numbers, so each value is its position in the list, with Unknown at
 * zero. Inserting or reordering members shifts the number of every member after it.
 */
namespace Portal.Common
{
    /// <summary>
    /// Error code of a Portal service answer (ErrorResponse.ErrorStatus); each carries the HTTP code it
    /// is answered with, read by ErrorStatusExtension.GetHttpResponseCode.
    /// </summary>
    public enum ErrorStatus
    {
        /// <summary>
        /// Several codes share one HTTP status; the four unknown or internal kinds all answer 500,
        /// so the HTTP code alone does not identify the error.
        /// </summary>
        [HttpResponseCode(500)] Unknown,
        [HttpResponseCode(500)] UnknownError,
        [HttpResponseCode(500)] UnknownServiceResponse,
        [HttpResponseCode(500)] InternalServerError,
        [HttpResponseCode(502)] ServiceResourceRequestError,
        [HttpResponseCode(400)] BadRequest,
        [HttpResponseCode(400)] WrongRequestFormat,
        [HttpResponseCode(404)] UserNotFound,
        [HttpResponseCode(404)] ServiceNotFound,
        [HttpResponseCode(404)] ApiKeyNotFoundOrRevoked,
        [HttpResponseCode(404)] AuthCertNotFound,
        [HttpResponseCode(403)] AuthCertUntrustedOld,
        [HttpResponseCode(403)] AuthCertHeuristicErrorOld,
        [HttpResponseCode(400)] PWDHistoryErrorOld,
        [HttpResponseCode(403)] UnverifiedIpAddress,
        [HttpResponseCode(403)] NotBoundToContainer,
        [HttpResponseCode(403)] NotBoundedToCurrentContainer,
        [HttpResponseCode(409)] ConflictsWithRuleFilter,
        [HttpResponseCode(409)] MergeConflict,
        [HttpResponseCode(409)] StatusInvalidVersion,
        /// <summary>
        /// StatusTimeoutExpired is the only member answered with 408; the conflict and version
        /// codes above it use 409.
        /// </summary>
        [HttpResponseCode(408)] StatusTimeoutExpired,
        [HttpResponseCode(404)] AccountNotFound,
        [HttpResponseCode(409)] AccountReferenceExists,
        [HttpResponseCode(404)] SrvAccountNotFound,
        [HttpResponseCode(409)] SrvAccountAlreadyExists
    }
}

/*
 * Records an HTTP operation's outcome as a status code plus error text, with success derived from
 * the 2xx range.
 */
using System.Net;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation
{
    internal class OperationResult
    {
        /// <summary>
        /// Computed from the status code alone, not from whether Ok or Failure built the result.
        /// </summary>
        public bool Success => HttpStatusCode.IsSuccess();

        public HttpStatusCode HttpStatusCode { get; set; }
        public string ErrorMessage { get; set; } = "";

        /// <summary>
        /// Private so that results come only from Ok or Failure.
        /// </summary>
        private OperationResult()
        {
        }

        public static OperationResult Ok(HttpStatusCode httpStatus)
        {
            return new OperationResult {HttpStatusCode = httpStatus};
        }

        public static OperationResult Failure(HttpStatusCode httpStatus, string errorMessage)
        {
            return new OperationResult {HttpStatusCode = httpStatus, ErrorMessage = errorMessage};
        }
    }

    internal static class HttpStatusCodeExtensions
    {
        public static bool IsSuccess(this HttpStatusCode httpCode)
        {
            var statusCode = (int) httpCode;
            // The range is half-open at 300, so 204 counts as success and 300 does not.
            return statusCode >= 200 && statusCode < 300;
        }
    }
}

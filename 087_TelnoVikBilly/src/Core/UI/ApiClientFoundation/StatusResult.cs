/*
 * Status-only counterpart of OperationResult that holds no value and is created only through Ok
 * and Failure, because the constructor is private. Success is derived from the status code, so a
 * Failure built with a 2xx code still reports success.
 */
using System.Net;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation
{
    internal class StatusResult
    {
        public bool           Success        => HttpStatusCode.IsSuccess();
        public HttpStatusCode HttpStatusCode { get; set; }
        public string         ErrorMessage   { get; set; } = "";

        private StatusResult()
        {
        }

        public static StatusResult Ok(HttpStatusCode httpStatus)
        {
            return new StatusResult
                   {
                       HttpStatusCode = httpStatus,
                   };
        }

        public static StatusResult Failure(HttpStatusCode httpStatus, string errorMessage)
        {
            return new StatusResult
                   {
                       HttpStatusCode = httpStatus,
                       ErrorMessage   = errorMessage
                   };
        }
    }
}

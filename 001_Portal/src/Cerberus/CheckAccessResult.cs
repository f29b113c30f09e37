/*
 * Wraps the outcome of an access check. The base OperationResult carries the status, response code
 * and service error details, and this type adds the parsed response and an optional error-fix URL.
 * Because the constructor is internal, code outside the assembly creates instances only through
 * the static Create methods.
 */
using System.Collections.Generic;
using Portal.Common;
using Portal.DataModel.Cerberus;

namespace Portal.Cerberus
{
    public class CheckAccessResult : OperationResult
    {
        internal CheckAccessResult(OperationStatus status, int? serviceResponseCode, ErrorStatus? serviceErrorStatus,
            IList<string> serviceErrorMessages, CheckAccessResponse response, string errorFixUrl = null)
            : base(status, serviceResponseCode, serviceErrorStatus, serviceErrorMessages)
        {
            this.response = response;
            ErrorFixUrl = errorFixUrl;
        }

        /// <summary>
        /// Success without a payload: Response still passes the success check but returns null.
        /// </summary>
        public static CheckAccessResult CreateSuccessful(int responseCode)
        {
            return new CheckAccessResult(OperationStatus.Success, responseCode, null, null, null);
        }

        public static CheckAccessResult CreateSuccessful(int responseCode, CheckAccessResponse response)
        {
            return new CheckAccessResult(OperationStatus.Success, responseCode, null, null, response);
        }

        /// <summary>
        /// Service failures keep the response null and may carry an errorFixUrl alongside the error
        /// status and messages.
        /// </summary>
        public static CheckAccessResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages, string errorFixUrl = null)
        {
            return new CheckAccessResult(OperationStatus.ServiceError, responseCode, errorStatus, errorMessages, null, errorFixUrl);
        }

        public static CheckAccessResult CreateError(OperationStatus status, int? responseCode = null)
        {
            return new CheckAccessResult(status, responseCode, null, null, null);
        }

        public string ErrorFixUrl { get; }

        public CheckAccessResponse Response
        {
            get 
            {
                // Reading Response first runs the base class's EnsureSuccess check, so callers
                // reach the payload only through that check.
                EnsureSuccess();
                return response;
            }
        }

        private readonly CheckAccessResponse response;
    }
}

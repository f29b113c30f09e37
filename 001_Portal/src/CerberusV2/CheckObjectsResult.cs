/*
 * Wraps a CheckObjectsResponse with the common status, code and error details, adding an optional
 * fix URL and violations for service errors. The response is private and reached only through
 * Response, which calls EnsureSuccess first. Callers should therefore check the status before
 * reading it.
 */
using System.Collections.Generic;
using Portal.Common;
using Portal.DataModel.CerberusV2;

namespace Portal.CerberusV2
{
    public class CheckObjectsResult : OperationResult
    {
        private readonly CheckObjectsResponse response;

        internal CheckObjectsResult(OperationStatus status, int? serviceResponseCode, ErrorStatus? serviceErrorStatus, IList<string> serviceErrorMessages,
            CheckObjectsResponse response, string errorFixUrl = null, List<IViolation> violations = null)
            : base(status, serviceResponseCode, serviceErrorStatus, serviceErrorMessages)
        {
            this.response = response;

            this.ErrorFixUrl = errorFixUrl;
            this.Violations = violations;
        }

        public string ErrorFixUrl { get; }
        public List<IViolation> Violations { get; }

        /// <summary>
        /// EnsureSuccess runs before the field is returned. A success created without a response
        /// still returns null here.
        /// </summary>
        public CheckObjectsResponse Response { get { EnsureSuccess(); return response; } }

        /// <summary>
        /// Success with no body, so Response yields null even though the status is Success.
        /// </summary>
        public static CheckObjectsResult CreateSuccessful(int responseCode) 
            => new CheckObjectsResult(OperationStatus.Success, responseCode, null, null, null, null, null);
        
        public static CheckObjectsResult CreateSuccessful(int responseCode, CheckObjectsResponse response) 
            => new CheckObjectsResult(OperationStatus.Success, responseCode, null, null, response, null, null);
        
        /// <summary>
        /// Service errors never carry a response. Fix URL and violations are stored only when the
        /// caller passes them.
        /// </summary>
        public static CheckObjectsResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages, 
            string errorFixUrl = null, List<IViolation> violations = null)
            => new CheckObjectsResult(OperationStatus.ServiceError, responseCode, errorStatus, errorMessages, null, 
                errorFixUrl, violations);

        /// <summary>
        /// Non-service failures keep only the status and an optional code.
        /// </summary>
        public static CheckObjectsResult CreateError(OperationStatus status, int? responseCode = null) 
            => new CheckObjectsResult(status, responseCode, null, null, null, null, null);
    }
}

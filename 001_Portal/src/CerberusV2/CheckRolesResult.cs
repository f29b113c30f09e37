/*
 * Wraps a CheckRolesResponse with the common status, code and error details, adding an optional
 * fix URL and violations for service errors. The response field is private and exposed only
 * through Response, which calls EnsureSuccess first. Callers should therefore check the status
 * before reading it.
 */
using System.Collections.Generic;
using Portal.Common;
using Portal.DataModel.CerberusV2;

namespace Portal.CerberusV2
{
    public class CheckRolesResult : OperationResult
    {
        private readonly CheckRolesResponse response;

        internal CheckRolesResult(OperationStatus status, int? serviceResponseCode, ErrorStatus? serviceErrorStatus, IList<string> serviceErrorMessages,
            CheckRolesResponse response, string errorFixUrl = null, List<IViolation> violations = null)
            : base(status, serviceResponseCode, serviceErrorStatus, serviceErrorMessages)
        {
            this.response = response;

            this.ErrorFixUrl = errorFixUrl;
            this.Violations = violations;
        }

        public string ErrorFixUrl { get; }
        public List<IViolation> Violations { get; }

        /// <summary>
        /// EnsureSuccess guards the read. A success built with the code-only overload still returns
        /// null.
        /// </summary>
        public CheckRolesResponse Response { get { EnsureSuccess(); return response; } }

        /// <summary>
        /// Success with no body; Response will be null despite the Success status.
        /// </summary>
        public static CheckRolesResult CreateSuccessful(int responseCode)
            => new CheckRolesResult(OperationStatus.Success, responseCode, null, null, null, null, null);
        
        public static CheckRolesResult CreateSuccessful(int responseCode, CheckRolesResponse response)
            => new CheckRolesResult(OperationStatus.Success, responseCode, null, null, response, null, null);
        
        /// <summary>
        /// Service errors carry no response. Fix URL and violations are kept only if passed.
        /// </summary>
        public static CheckRolesResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages, 
            string errorFixUrl = null, List<IViolation> violations = null)
            => new CheckRolesResult(OperationStatus.ServiceError, responseCode, errorStatus, errorMessages, null, 
                errorFixUrl, violations);

        /// <summary>
        /// Non-service failures set only the status and an optional code.
        /// </summary>
        public static CheckRolesResult CreateError(OperationStatus status, int? responseCode = null)
            => new CheckRolesResult(status, responseCode, null, null, null, null, null);
    }
}

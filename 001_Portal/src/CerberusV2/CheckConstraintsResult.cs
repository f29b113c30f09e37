/*
 * Holds the outcome of a constraint check: the base status, response code and error fields, plus a
 * fix URL and violations list that only the service-error path can fill. Unlike the other result
 * types it carries no response body, so a success reports just its code.
 */
using Portal.Common;
using Portal.DataModel.CerberusV2;
using System.Collections.Generic;

namespace Portal.CerberusV2
{
    public class CheckConstraintsResult : OperationResult
    {
        internal CheckConstraintsResult(OperationStatus status, int? serviceResponseCode, ErrorStatus? serviceErrorStatus, IList<string> serviceErrorMessages,
            string errorFixUrl = null, List<IViolation> violations = null)
            : base(status, serviceResponseCode, serviceErrorStatus, serviceErrorMessages)
        {
            this.ErrorFixUrl = errorFixUrl;
            this.Violations = violations;
        }

        public string ErrorFixUrl { get; }
        public List<IViolation> Violations { get; }

        /// <summary>
        /// A success keeps only the response code; error fields, fix URL and violations are all
        /// null.
        /// </summary>
        public static CheckConstraintsResult CreateSuccessful(int responseCode)
            => new CheckConstraintsResult(OperationStatus.Success, responseCode, null, null);
        
        public static CheckConstraintsResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages, 
            string errorFixUrl = null, List<IViolation> violations = null)
            => new CheckConstraintsResult(OperationStatus.ServiceError, responseCode, errorStatus, errorMessages, 
                errorFixUrl, violations);

        /// <summary>
        /// Used for failures that are not service errors, so only the status and an optional code
        /// are set.
        /// </summary>
        public static CheckConstraintsResult CreateError(OperationStatus status, int? responseCode = null)
            => new CheckConstraintsResult(status, responseCode, null, null, null, null);
    }
}

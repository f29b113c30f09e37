/*
 * Represents the outcome of a patch call as an OperationResult, with an optional Requisites
 * payload. The static factories select status, error status and messages for success, rejection by
 * a rule filter, other service errors, and plain failures. CreateRejectedByFilter is the only
 * factory that supplies requisites, so Requisites is null in every other result, including
 * success.
 */
using System.Collections.Generic;
using Portal.Common;

namespace Portal.Requisites
{
    public sealed class PatchResult : OperationResult
    {
        public Requisites Requisites { get; }

        private PatchResult(OperationStatus status, int? serviceResponseCode, ErrorStatus? serviceErrorStatus,
            IList<string> serviceErrorMessages, Requisites requisites)
            : base(status, serviceResponseCode, serviceErrorStatus, serviceErrorMessages)
        {
            Requisites = requisites;
        }

        public static PatchResult CreateSuccessful(int responseCode)
        {
            return new PatchResult(OperationStatus.Success, responseCode, null, null, null);
        }

        /// <summary>
        /// Rejection by a filter is ServiceError tagged ErrorStatus.ConflictsWithRuleFilter, and
        /// the given requisites are attached to the result.
        /// </summary>
        public static PatchResult CreateRejectedByFilter(int responseCode, IList<string> errorMessages, Requisites requisites)
        {
            return new PatchResult(OperationStatus.ServiceError, responseCode, ErrorStatus.ConflictsWithRuleFilter, errorMessages, requisites); 
        }

        public static PatchResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages)
        {
            return new PatchResult(OperationStatus.ServiceError, responseCode, errorStatus, errorMessages, null); 
        }

        /// <summary>
        /// Carries only a status and an optional response code, with no service error status,
        /// messages or requisites.
        /// </summary>
        public static PatchResult CreateError(OperationStatus status, int? responseCode = null)
        {
            return new PatchResult(status, responseCode, null, null, null);
        }
    }
}

/*
 * Holds the outcome of creating a Pandora resource: the common status, code and error fields, the
 * new resource id on success, and a conflicting resource id that only the service-error path can
 * set. The new id is guarded by EnsureSuccess through Response, while the conflicting id is public
 * and readable in any state.
 */
using Portal.Common;
using Portal.DataModel.CerberusV2;
using System.Collections.Generic;

namespace Portal.CerberusV2
{
    public class CreatePandoraResourceResult : OperationResult
    {
        private readonly PandoraResourceId response;
        /// <summary>
        /// Set only through CreateServiceError when the caller passes an id. It is null on success
        /// and on non-service failures.
        /// </summary>
        public PandoraResourceId ConflictingPandoraResourceId { get; }

        internal CreatePandoraResourceResult(
            OperationStatus status,
            int? serviceResponseCode,
            ErrorStatus? serviceErrorStatus,
            IList<string> serviceErrorMessages,
            PandoraResourceId response,
            PandoraResourceId conflictingPandoraResourceId = null)
            : base(status, serviceResponseCode, serviceErrorStatus, serviceErrorMessages)
        {
            this.response = response;
            this.ConflictingPandoraResourceId = conflictingPandoraResourceId;
        }

        /// <summary>
        /// Success without an id, so Response will return null.
        /// </summary>
        public static CreatePandoraResourceResult CreateSuccessful(int responseCode)
            => new CreatePandoraResourceResult(OperationStatus.Success, responseCode, null, null, null);

        public static CreatePandoraResourceResult CreateSuccessful(int responseCode, PandoraResourceId response)
            => new CreatePandoraResourceResult(OperationStatus.Success, responseCode, null, null, response);

        /// <summary>
        /// A service error carries no new id, only the optional conflicting one.
        /// </summary>
        public static CreatePandoraResourceResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages,
            PandoraResourceId conflictedPandoraResourceId = null)
            => new CreatePandoraResourceResult(OperationStatus.ServiceError, responseCode, errorStatus, errorMessages, null,
                conflictedPandoraResourceId);

        public static CreatePandoraResourceResult CreateError(OperationStatus status, int? responseCode = null)
            => new CreatePandoraResourceResult(status, responseCode, null, null, null);

        /// <summary>
        /// Calls EnsureSuccess before returning the id, so check the status first on failed
        /// results.
        /// </summary>
        public PandoraResourceId Response { get { EnsureSuccess(); return this.response; } }
    }
}

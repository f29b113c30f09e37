/*
 * Carries the outcome of a create-resource call: the base OperationResult holds the status, the
 * service's response code, its error status and its messages, and this class adds the created
 * PandoraResourceId and, for service errors, a conflicting id. The constructor is internal, so
 * instances come from the static factory methods. Each factory fixes the status and leaves the
 * fields it does not take as null.
 */
using System.Collections.Generic;
using Portal.Common;
using Portal.DataModel.CerberusV2_2.Entities.Integrations.PandoraResource;

// ReSharper disable once CheckNamespace
namespace Portal.ClientEx.Cerberus.V2_2
{
    /// <inheritdoc />
    public class CreatePandoraResourceResult : OperationResult
    {
        /// <summary>
        /// Created id; it is read only through Response, which runs the base EnsureSuccess check
        /// first.
        /// </summary>
        private readonly PandoraResourceId response;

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
            ConflictingPandoraResourceId = conflictingPandoraResourceId;
        }

        /// <summary>
        /// Success without a body: after its check, Response returns null.
        /// </summary>
        public static CreatePandoraResourceResult CreateSuccessful(int responseCode)
        {
            return new CreatePandoraResourceResult(OperationStatus.Success, responseCode, null, null, null);
        }

        public static CreatePandoraResourceResult CreateSuccessful(int responseCode, PandoraResourceId response)
        {
            return new CreatePandoraResourceResult(OperationStatus.Success, responseCode, null, null, response);
        }

        /// <summary>
        /// The only factory that sets ConflictingPandoraResourceId; Response stays null here.
        /// </summary>
        public static CreatePandoraResourceResult CreateServiceError(
            int responseCode,
            ErrorStatus errorStatus,
            IList<string> errorMessages,
            PandoraResourceId conflictedPandoraResourceId = null)
        {
            return new CreatePandoraResourceResult(
                OperationStatus.ServiceError, responseCode, errorStatus, errorMessages, null,conflictedPandoraResourceId);
        }

        public static CreatePandoraResourceResult CreateError(OperationStatus status,
            int? responseCode = null)
        {
            return new CreatePandoraResourceResult(status, responseCode, null, null, null);
        }

        public PandoraResourceId Response
        {
            get
            {
                EnsureSuccess();
                return response;
            }
        }

        /// <summary>
        /// Null unless the result came from CreateServiceError with a conflicting id.
        /// </summary>
        public PandoraResourceId ConflictingPandoraResourceId { get; }
    }
}

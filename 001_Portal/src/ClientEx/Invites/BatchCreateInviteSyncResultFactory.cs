/*
 * Exposes the service-error and error constructors of BatchCreateInviteSyncResult through
 * IResultFactory via a shared Instance, so generic code can build failed results of this type.
 */
using System.Collections.Generic;
using Portal.Common;
using Portal.DataModel.Invites;

namespace Portal.ClientEx.Invites
{
    public class BatchCreateInviteSyncResultFactory : IResultFactory<BatchCreateInviteSyncResult>
    {
        public static readonly BatchCreateInviteSyncResultFactory Instance = new BatchCreateInviteSyncResultFactory();

        /// <summary>
        /// No conflicting ids are passed, so results made here carry an empty ConflictedInvitesIds
        /// list.
        /// </summary>
        public BatchCreateInviteSyncResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages)
            => BatchCreateInviteSyncResult.CreateServiceError(responseCode, errorStatus, errorMessages, null);

        public BatchCreateInviteSyncResult CreateError(OperationStatus status, int? responseCode = null)
            => BatchCreateInviteSyncResult.CreateError(status, responseCode);
    }
}

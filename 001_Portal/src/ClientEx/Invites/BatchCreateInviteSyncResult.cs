/*
 * Wraps the outcome of a batch synchronous invite creation as an OperationResult. The static
 * factory methods fill in one of three shapes. A success carries an optional response body. A
 * service error carries a status, messages and optional conflicting invite ids. Any other failure
 * carries only a status and an optional code. The response body is reachable only through the
 * Response property, which calls EnsureSuccess first.
 */
using System;
using System.Collections.Generic;
using Portal.Common;
using Portal.DataModel.Invites;

namespace Portal.ClientEx.Invites
{
    public class BatchCreateInviteSyncResult : OperationResult
    {
        private readonly BatchCreateInviteSyncResponse response;

        internal BatchCreateInviteSyncResult(OperationStatus status, int? serviceResponseCode, ErrorStatus? serviceErrorStatus, IList<string> serviceErrorMessages, BatchCreateInviteSyncResponse response, IList<Guid> conflictedInvitesIds = null)
            : base(status, serviceResponseCode, serviceErrorStatus, serviceErrorMessages)
        {
            this.response = response;
            // A null argument becomes an empty list, so ConflictedInvitesIds is never null and can
            // be enumerated without a check.
            ConflictedInvitesIds = conflictedInvitesIds ?? new List<Guid>(0);
        }

        /// <summary>
        /// Leaves the response null, so Response returns null even though the result is successful.
        /// </summary>
        public static BatchCreateInviteSyncResult CreateSuccessful(int responseCode)
            => new BatchCreateInviteSyncResult(OperationStatus.Success, responseCode, null, null, null);

        public static BatchCreateInviteSyncResult CreateSuccessful(int responseCode, BatchCreateInviteSyncResponse response)
            => new BatchCreateInviteSyncResult(OperationStatus.Success, responseCode, null, null, response);

        public static BatchCreateInviteSyncResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages, IList<Guid> conflictedInvites = null)
            => new BatchCreateInviteSyncResult(OperationStatus.ServiceError, responseCode, errorStatus, errorMessages, null, conflictedInvites);

        public static BatchCreateInviteSyncResult CreateError(OperationStatus status, int? responseCode = null)
            => new BatchCreateInviteSyncResult(status, responseCode, null, null, null);

        /// <summary>
        /// Id инвайтов, блокирующих создание новых инвайтов
        /// </summary>
        public IList<Guid> ConflictedInvitesIds { get; }

        public BatchCreateInviteSyncResponse Response
        {
            get
            {
                EnsureSuccess();
                return response;
            }
        }
    }
}

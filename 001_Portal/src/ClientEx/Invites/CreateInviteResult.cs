/*
 * Holds the outcome of creating one invite. On success it holds the deserialized
 * CreateInviteResponse. On a service error it holds the error status, the messages and the ids of
 * invites that block creation. CreateInviteResultMapper builds both from a 201 or 409 response,
 * and CreateInviteResultFactory builds the failure cases for generic code.
 */
using System;
using System.Collections.Generic;
using Portal.Common;
using Portal.DataModel.Invites;

namespace Portal.ClientEx.Invites
{
    public class CreateInviteResult : OperationResult
    {
        private readonly CreateInviteResponse response;

        internal CreateInviteResult(OperationStatus status, int? serviceResponseCode, ErrorStatus? serviceErrorStatus, IList<string> serviceErrorMessages, CreateInviteResponse response, IList<Guid> conflictedInvitesIds = null)
            : base(status, serviceResponseCode, serviceErrorStatus, serviceErrorMessages)
        {
            this.response = response;
            // Replacing null with an empty list keeps ConflictedInvitesIds non-null for success
            // and plain error results too.
            ConflictedInvitesIds = conflictedInvitesIds ?? new List<Guid>(0);
        }

        /// <summary>
        /// This overload stores no response body, so Response yields null after the success check.
        /// </summary>
        public static CreateInviteResult CreateSuccessful(int responseCode)
            => new CreateInviteResult(OperationStatus.Success, responseCode, null, null, null);

        public static CreateInviteResult CreateSuccessful(int responseCode, CreateInviteResponse response)
            => new CreateInviteResult(OperationStatus.Success, responseCode, null, null, response);

        /// <summary>
        /// conflictedInvites is optional; CreateInviteResultMapper passes the ids read from a 409
        /// body.
        /// </summary>
        public static CreateInviteResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages, IList<Guid> conflictedInvites = null)
            => new CreateInviteResult(OperationStatus.ServiceError, responseCode, errorStatus, errorMessages, null, conflictedInvites);

        public static CreateInviteResult CreateError(OperationStatus status, int? responseCode = null)
            => new CreateInviteResult(status, responseCode, null, null,  null);

        /// <summary>
        /// Id инвайтов, блокирующих создание новых инвайтов
        /// </summary>
        public IList<Guid> ConflictedInvitesIds { get; }

        public CreateInviteResponse Response
        {
            get
            {
                EnsureSuccess();
                return response;
            }
        }
    }
}

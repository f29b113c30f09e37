/*
 * Singleton IResultFactory for CreateInviteResult that forwards to its static factory methods.
 * Service errors built here always have an empty ConflictedInvitesIds list because null is passed
 * for the ids.
 */
using System.Collections.Generic;
using Portal.Common;


namespace Portal.ClientEx.Invites
{
    public class CreateInviteResultFactory : IResultFactory<CreateInviteResult>
    {
        public static readonly CreateInviteResultFactory Instance = new CreateInviteResultFactory();

        public CreateInviteResult CreateServiceError(int responseCode, ErrorStatus errorStatus, IList<string> errorMessages)
            => CreateInviteResult.CreateServiceError(responseCode, errorStatus, errorMessages, null);

        public CreateInviteResult CreateError(OperationStatus status, int? responseCode = null)
            => CreateInviteResult.CreateError(status, responseCode);
    }
}

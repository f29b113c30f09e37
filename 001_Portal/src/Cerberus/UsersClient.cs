/*
 * Offers user-centred operations over principals. It turns user ids into user principals and
 * delegates to an assignments client for reading and changing role grants and to a principals
 * client for search. It then reshapes the results into service and user models. For the assignment
 * calls, a UserNotFound error is rewritten as ServiceNotFound with adjusted messages, and
 * successful role changes are reported with the codes 201 and 204.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Portal.Common.Cerberus;
using Portal.CerberusV2;
using Portal.DataModel.Cerberus;
using Principal = Portal.DataModel.Cerberus.Principal;

namespace Portal.Cerberus
{
    internal class UsersClient : IUsersClient
    {
        private readonly IPrincipalsClient principalsClient;
        private readonly IAssignmentsClient assignmentsClient;

        /// <summary>
        /// Both inner clients are built once from the same settings and cluster client factory;
        /// nothing else is stored.
        /// </summary>
        internal UsersClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            principalsClient = new PrincipalsClient(settings, clusterClientFactory);
            assignmentsClient = new AssignmentsClient(settings, clusterClientFactory);
        }

        public async Task<OperationResult<IList<ServiceModel>>> GetUserServices(GetUserServicesRequest request,
            TimeSpan? timeout = null, string sessionId = null)
        {
            // Only the principal is set on this request; Service stays at its default.
            var result = await assignmentsClient
                .GetPrincipalAssignments(new GetPrincipalAssignmentsRequest { Principal = Principal.User(request.UserId) },
                    timeout, sessionId)
                .ConfigureAwait(false);

            if (!result.IsSuccessful())
            {
                // A missing user is reported as ServiceNotFound. The code falls back to 404 when
                // the service gave none, and each message has the word Принципал replaced by
                // Субъект.
                if (result.ServiceErrorStatus == ErrorStatus.UserNotFound)
                    return OperationResult<IList<ServiceModel>>.CreateServiceError(result.ServiceResponseCode ?? 404,
                        ErrorStatus.ServiceNotFound,
                        result.ServiceErrorMessages.Select(message => message.Replace("Принципал", "Субъект")).ToList());

                // Any other failure is passed through with no payload.
                return new OperationResult<IList<ServiceModel>>(result, null);
            }

            // Each assignment entry becomes one ServiceModel, with the key as the service name and
            // the value as its roles.
            var services = result.Response.Assignments.Select(item => new ServiceModel
            {
                Name = item.Key,
                Roles = item.Value
            }).ToList();

            return new OperationResult<IList<ServiceModel>>(result, services);
        }

        public async Task<OperationResult> AddRoleToUser(AddRoleToUserRequest request, TimeSpan? timeout = null,
            string sessionId = null)
        {
            var createRequest = new UpdatePrincipalAssignmentsRequest
            {
                Service = request.Service,
                Principal = Principal.User(request.UserId),
                GrantRoles = new List<string> { request.Role }
            };

            var result = await assignmentsClient.UpdatePrincipalAssignments(createRequest, timeout, sessionId)
                .ConfigureAwait(false);

            // Failure handling matches GetUserServices. On success the status, error status and
            // messages are kept, but the code is set to 201.
            return !result.IsSuccessful()
                ? result.ServiceErrorStatus == ErrorStatus.UserNotFound
                    ? OperationResult.CreateServiceError(result.ServiceResponseCode ?? 404,
                        ErrorStatus.ServiceNotFound,
                        result.ServiceErrorMessages.Select(message => message.Replace("Принципал", "Субъект")).ToList())
                    : result.WithoutResponse
                : new OperationResult(result.Status, 201, result.ServiceErrorStatus, result.ServiceErrorMessages);
        }

        public async Task<OperationResult> DeleteRoleFromUser(DeleteRoleFromUserRequest request,
            TimeSpan? timeout = null, string sessionId = null)
        {
            var createRequest = new UpdatePrincipalAssignmentsRequest
            {
                Service = request.Service,
                Principal = Principal.User(request.UserId),
                RevokeRoles = new List<string> { request.Role }
            };

            var result = await assignmentsClient.UpdatePrincipalAssignments(createRequest, timeout, sessionId)
                .ConfigureAwait(false);

            // Uses the same mapping as AddRoleToUser, but a successful revoke is reported as 204.
            return !result.IsSuccessful()
                ? result.ServiceErrorStatus == ErrorStatus.UserNotFound
                    ? OperationResult.CreateServiceError(result.ServiceResponseCode ?? 404,
                        ErrorStatus.ServiceNotFound,
                        result.ServiceErrorMessages.Select(message => message.Replace("Принципал", "Субъект")).ToList())
                    : result.WithoutResponse
                : new OperationResult(result.Status, 204, result.ServiceErrorStatus, result.ServiceErrorMessages);
        }

        public async Task<OperationResult<SearchResponse<UserModel>>> SearchUsersInService(
            SearchUsersInServiceRequest request, TimeSpan? timeout = null,
            string sessionId = null)
        {
            // Search is restricted to user principals, and service, role, skip and take are passed
            // through unchanged.
            var searchPrincipalRequest = new SearchPrincipalsRequest
            {
                Service = request.Service,
                Role = request.Role,
                Type = PrincipalType.User,
                Skip = request.Skip,
                Take = request.Take
            };

            var result = await principalsClient.SearchPrincipals(searchPrincipalRequest, timeout, sessionId)
                .ConfigureAwait(false);

            // A failed search returns its outcome with a null response.
            if (!result.IsSuccessful())
                return new OperationResult<SearchResponse<UserModel>>(result, null);

            // TotalCount is copied from the search. Each found item becomes a user whose id is
            // parsed with Guid.Parse, which throws FormatException for a non-GUID id.
            var response = new SearchResponse<UserModel>
            {
                TotalCount = result.Response.TotalCount,
                FoundItems = result.Response.FoundItems.Select(item => new UserModel
                {
                    Id = Guid.Parse(item.Principal.Id),
                    Services = new List<ServiceModel>(1)
                    {
                        new ServiceModel
                        {
                            // Every user gets exactly one ServiceModel holding the item's service
                            // and roles.
                            Name = item.Service,
                            Roles = item.Roles
                        }
                    }
                }).ToList()
            };

            return new OperationResult<SearchResponse<UserModel>>(result, response);
        }
    }
}

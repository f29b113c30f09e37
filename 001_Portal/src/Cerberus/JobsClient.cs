/*
 * Exposes Cerberus operations groups under job names. Each job request is translated into the
 * matching operations-group request and delegated to an OperationsGroupsClient that this class
 * creates for itself. Create, update and delete pass the inner result straight through. Only
 * GetJobs awaits the inner call and reshapes the response into Job objects.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Portal.DataModel.Cerberus;

namespace Portal.Cerberus
{
    internal class JobsClient : IJobsClient
    {
        /// <summary>
        /// This instance is separate from the one that ManagementClient.OperationsGroups caches,
        /// even though it is built from the same settings and factory.
        /// </summary>
        private readonly IOperationsGroupsClient innerClient;

        internal JobsClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            innerClient = new OperationsGroupsClient(settings, clusterClientFactory);
        }

        public Task<OperationResult> CreateJob(CreateJobRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return innerClient.CreateOperationsGroup(
                new CreateOperationsGroupRequest
                {
                    Name = request.Name,
                    Service = request.Service,
                    Operations = request.Operations,
                    Description = request.Description
                },
                timeout,
                sessionId);
        }

        public async Task<OperationResult<GetJobsResponse>> GetJobs(GetJobsRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            var rawJobs = await innerClient.GetOperationsGroups(
                    new GetOperationsGroupsRequest
                    {
                        Service = request.Service
                    },
                    timeout,
                    sessionId)
                .ConfigureAwait(false);

            // A failed lookup is wrapped through the copying constructor with a null body, so no
            // mapping of groups is attempted.
            if (!rawJobs.IsSuccessful())
            {
                return new OperationResult<GetJobsResponse>(rawJobs, null);
            }

            // Each group becomes one Job, and Service is taken from the request rather than from
            // the group. For example, a request for service S that returns groups A and B yields
            // two jobs, both with Service S.
            var body = new GetJobsResponse
            {
                Jobs = rawJobs.Response.OperationsGroups.Select(group => new Job
                    {
                        Service = request.Service,
                        Name = group.Name,
                        Description = group.Description,
                        Operations = group.Operations
                    })
                    .ToList()
            };
            // The success result is rebuilt with code 200 and the mapped body instead of reusing
            // the inner result's code.
            return OperationResult<GetJobsResponse>.CreateSuccessful(200, body);
        }

        public Task<OperationResult> UpdateJob(UpdateJobRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return innerClient.UpdateOperationsGroup(
                new UpdateOperationsGroupRequest
                {
                    Service = request.Service,
                    Name = request.Name,
                    Description = request.Description,
                    AppendOperations = request.AppendOperations,
                    RemoveOperations = request.RemoveOperations
                },
                timeout,
                sessionId);
        }

        public Task<OperationResult> DeleteJob(DeleteJobRequest request, TimeSpan? timeout = null, string sessionId = null)
        {
            return innerClient.DeleteOperationsGroup(
                new DeleteOperationsGroupRequest
                {
                    Service = request.Service,
                    Name = request.Name
                },
                timeout,
                sessionId);
        }
    }
}

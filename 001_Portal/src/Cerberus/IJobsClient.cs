/*
 * Declares create, read, update and delete of Cerberus jobs; each takes its own request type, and
 * only GetJobs returns data, as a GetJobsResponse.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Portal.DataModel.Cerberus;


namespace Portal.Cerberus
{
    public interface IJobsClient
    {
        Task<OperationResult> CreateJob(CreateJobRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<GetJobsResponse>> GetJobs(GetJobsRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> UpdateJob(UpdateJobRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> DeleteJob(DeleteJobRequest request, TimeSpan? timeout = null, string sessionId = null);
    }
}

/*
 * Declares a drop that takes a DeleteRightsWithObjectRequest and two searches: by prefix,
 * returning a SearchObjectsResponse, and of children, returning a SearchResponse page.
 */
using System;
using System.Threading.Tasks;
using Portal.ClientEx.Common.ClusterClient;
using Portal.ClientEx.Common.PortalClient;
using Portal.Common;
using Portal.DataModel.CerberusV2;
using static Portal.ClientEx.Common.ClusterClient.IClusterClientRequestSenderExtensions;


namespace Portal.CerberusV2
{
    public interface IObjectsClient
    {
        Task<OperationResult> DropAsync(DeleteRightsWithObjectRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<SearchObjectsResponse>> SearchAsync(SearchByPrefixRequest request, TimeSpan? timeout = null, string sessionId = null);
        /// <summary>
        /// The element type is written as DataModel.CerberusV2.Object so it cannot mean
        /// System.Object.
        /// </summary>
        Task<OperationResult<SearchResponse<DataModel.CerberusV2.Object>>> SearchAsync(SearchChildrenRequest request, TimeSpan? timeout = null, string sessionId = null);
    }
}

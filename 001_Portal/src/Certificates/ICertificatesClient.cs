/*
 * Declares the certificates client: registering certificates singly or in batches, updating them,
 * reading their fields and searching, with events reached through the separate Events client. Each
 * method returns a Task of OperationResult and ends with an optional nullable timeout and
 * sessionId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Portal.ClientEx.Common.PortalClient;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Portal.DataModel.Cerberus;
using Vostok.Logging.Abstractions;


namespace Portal.Certificates
{
    public interface ICertificatesClient
    {
        ICertificatesEventsClient Events { get; }
        /// <summary>
        /// RegisterAsync2 differs from RegisterAsync only in its result: it yields a
        /// string-to-string dictionary, while RegisterAsync returns a plain OperationResult. Each
        /// has one overload for an X509Certificate2 and one for a prepared RegisterRequest.
        /// </summary>
        Task<OperationResult<Dictionary<string, string>>> RegisterAsync2( X509Certificate2 cert, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<Dictionary<string, string>>> RegisterAsync2( RegisterRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> RegisterAsync(RegisterRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> RegisterAsync(X509Certificate2 cert, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<BatchRegisterResponse>> BatchRegisterAsync(BatchRegisterRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult> UpdateAsync(UpdateRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<Dictionary<string, string>>> GetFieldsAsync( GetRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<SearchResponse>> SearchAsync(SearchRequest request, TimeSpan? timeout = null, string sessionId = null);
        Task<OperationResult<IList<Dictionary<string, string>>>> BatchGetFieldsAsync( BatchGetRequest request, TimeSpan? timeout = null, string sessionId = null);
    }
}

/*
 * Extends IApiKeyClient with management clients, key creation and key search.
 */
using System;
using System.Threading.Tasks;
using Portal.Common;

namespace Portal.ApiKeys
{
    public interface IMasterApiKeyClient : IApiKeyClient
    {
        IManagementClient Management { get; }

        Task<OperationResult> CreateAsync(CreateApiKeyRequest request, TimeSpan? timeout = null);

        Task<OperationResult<SearchApiKeyResponse>> SearchAsync(SearchApiKeyRequest searchRequest, TimeSpan? timeout = null);

        /// <summary>
        /// The new modifier hides the base Guid overload, so a call through IMasterApiKeyClient
        /// yields ResolveApiKeyResponse and a call through IApiKeyClient yields ApiKeyInfo.
        /// </summary>
        new Task<OperationResult<ResolveApiKeyResponse>> ResolveApiKeyAsync(Guid apiKey, TimeSpan? timeout = null);
    }
}

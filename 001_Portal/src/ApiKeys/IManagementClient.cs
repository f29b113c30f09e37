/*
 * Groups the four management clients for keys, clients, claims and scopes, reached through
 * IMasterApiKeyClient.Management.
 */
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;


namespace Portal.ApiKeys
{
    public interface IManagementClient
    {
        IApiKeysClient ApiKeys { get; }
        IClientsClient Clients { get; }
        IClaimsClient Claims { get; }
        IScopesClient Scopes { get; }
    }
}

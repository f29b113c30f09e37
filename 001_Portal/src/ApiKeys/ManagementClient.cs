/*
 * Groups the API key, client, claim and scope management clients under one object. Each is created
 * on first property access from the shared settings and cluster client factory, then reused.
 */
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;

namespace Portal.ApiKeys
{
    internal class ManagementClient : IManagementClient
    {
        private readonly ClientSettings settings;
        private readonly IClusterClientFactory clusterClientFactory;
        private IApiKeysClient apiKeys;
        private IClientsClient clients;
        
        private IClaimsClient claims;
        private IScopesClient scopes;
        

        public ManagementClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            this.settings = settings;
            this.clusterClientFactory = clusterClientFactory;
        }

        /// <summary>
        /// The field is checked on each access, and a new ApiKeysClient is built and stored only
        /// while the field is null. Later reads return that same instance.
        /// </summary>
        public IApiKeysClient ApiKeys => apiKeys ?? ( apiKeys = new ApiKeysClient ( settings, clusterClientFactory ) );
        
        public IClientsClient Clients => clients ?? ( clients = new ClientsClient (settings, clusterClientFactory ) );

        public IClaimsClient Claims => claims ?? ( claims = new ClaimsClient ( settings, clusterClientFactory ) );

        public IScopesClient Scopes => scopes ?? ( scopes = new ScopesClient (settings, clusterClientFactory ) );
    }
}

/*
 * Groups the Cerberus V2 sub-clients behind one entry point. It stores the client settings and the
 * cluster client factory and passes both to every sub-client it creates, so they all share auth,
 * logging and timeouts. Each property creates its sub-client on first access and caches it in a
 * field.
 */
using Portal.ClientEx.Cerberus.V2_2;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;

namespace Portal.CerberusV2
{
    internal class ManagementClient : IManagementClient
    {
        /// <summary>
        /// Kept only for building sub-clients on demand; the constructor creates none of them.
        /// </summary>
        private readonly IClusterClientFactory clusterClientFactory;
        private readonly ClientSettings settings;
        private IPermissionsClient permissions;
        private IObjectsClient objects;
        private IPrincipalsClient principals;
        private IIntegrationsClient integrations;
        private IAssignmentsClient assignments;
        private IConstraintsClient constraints;
        private IServicesClient services;
        private IRolesClient roles;
        private IOperationsGroupsClient operationsGroups;

        internal ManagementClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            this.settings = settings;
            this.clusterClientFactory = clusterClientFactory;
        }

        /// <summary>
        /// The ?? assignment stores the new client on the first read and returns the cached one
        /// afterwards, so repeated reads give the same instance, each with its own sender.
        /// </summary>
        public IPermissionsClient Permissions => permissions ?? (permissions = new PermissionsClient(settings, clusterClientFactory));
        public IObjectsClient Objects => objects ?? (objects = new ObjectsClient(settings, clusterClientFactory));
        public IPrincipalsClient Principals => principals ?? (principals = new PrincipalsClient(settings, clusterClientFactory));
        public IIntegrationsClient Integrations => integrations ?? (integrations = new IntegrationsClient(settings, clusterClientFactory));
        public IAssignmentsClient Assignments => assignments ?? (assignments = new AssignmentsClient(settings, clusterClientFactory));
        public IConstraintsClient Constraints => constraints ?? (constraints = new ConstraintsClient(settings, clusterClientFactory));
        public IServicesClient Services => services ?? (services = new ServicesClient(settings, clusterClientFactory));
        public IRolesClient Roles => roles ?? (roles = new RolesClient(settings, clusterClientFactory));
        public IOperationsGroupsClient OperationsGroups => operationsGroups ?? (operationsGroups = new OperationsGroupsClient(settings, clusterClientFactory));
    }
}

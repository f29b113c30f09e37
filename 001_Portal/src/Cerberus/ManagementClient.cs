/*
 * Acts as the entry point to the Cerberus sub-clients. It keeps the settings and cluster client
 * factory passed at construction and builds each sub-client the first time its property is read,
 * caching it in a private field. Each later read returns the cached instance, so all callers of a
 * property share one client and its sender.
 */
using System;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Portal.CerberusV2;

namespace Portal.Cerberus
{
    internal class ManagementClient : IManagementClient
    {
        private readonly IClusterClientFactory clusterClientFactory;
        private readonly ClientSettings settings;

        internal ManagementClient(ClientSettings settings, IClusterClientFactory clusterClientFactory)
        {
            this.settings = settings;
            this.clusterClientFactory = clusterClientFactory;
        }

        /// <summary>
        /// Each of these fields stays null until its property is first read.
        /// </summary>
        private IRolesClient roles;
        private IServicesClient services;
        private IUsersClient users;
        private IConstraintsClient constraints;
        private IConstraintsClientV2 constraintsV2;
        private IConstraintsClientV2_1 constraintsV2_1;
        private IPermissionsClient permissions;
        private IObjectsClient objects;
        private IPrincipalsClient principals;
        private IAssignmentsClient assignments;
        private IJobsClient jobs;
        private IOperationsGroupsClient operationsGroups;

        /// <summary>
        /// The ?? pattern uses no locking. If two threads read a property before its field is set,
        /// each can construct a client, and the last assignment is the one kept.
        /// </summary>
        public IServicesClient Services => services ?? (services = new ServicesClient(settings, clusterClientFactory));
        public IRolesClient Roles => roles ?? (roles = new RolesClient(settings, clusterClientFactory));
        [Obsolete("Use assignments and principals clients")]
        public IUsersClient Users => users ?? (users = new UsersClient(settings, clusterClientFactory));
        public IConstraintsClient Constraints => constraints ?? (constraints = new ConstraintsClient(settings, clusterClientFactory));
        public IConstraintsClientV2 ConstraintsV2 => constraintsV2 ?? (constraintsV2 = new ConstraintsClientV2(settings, clusterClientFactory));
        public IConstraintsClientV2_1 ConstraintsV2_1 => constraintsV2_1 ?? (constraintsV2_1 = new ConstraintsClientV2_1(settings, clusterClientFactory));
        public IPermissionsClient Permissions => permissions ?? (permissions = new PermissionsClient(settings, clusterClientFactory));
        public IObjectsClient Objects => objects ?? (objects = new ObjectsClient(settings, clusterClientFactory));
        public IPrincipalsClient Principals => principals ?? (principals = new PrincipalsClient(settings, clusterClientFactory));
        public IAssignmentsClient Assignments => assignments ?? (assignments = new AssignmentsClient(settings, clusterClientFactory));
        /// <summary>
        /// JobsClient builds its own OperationsGroupsClient internally, so the Jobs and
        /// OperationsGroups properties do not share an instance.
        /// </summary>
        public IJobsClient Jobs => jobs ?? (jobs = new JobsClient(settings, clusterClientFactory));
        public IOperationsGroupsClient OperationsGroups => operationsGroups ?? (operationsGroups = new OperationsGroupsClient(settings, clusterClientFactory));
    }
}

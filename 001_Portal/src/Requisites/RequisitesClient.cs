/*
 * Serves as the entry point that hands out one sub-client per requisites area. Each sub-client is
 * created on first access to its property and then cached in its field, so later reads return the
 * same instance. All sub-clients receive the same settings. Events is built with the events
 * cluster client factory, and every other sub-client uses the requisites factory.
 */
using System;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;

namespace Portal.Requisites
{
    public class RequisitesClient : IRequisitesClient
    {
        private readonly IClusterClientFactory requisitesClusterClientFactory;
        private readonly IClusterClientFactory eventsClusterClientFactory;
        private readonly ClientSettings settings;
        private UsersClient users;
        private OrganizationsClient organizations;
        private RepresentativesClient representatives;
        private UserGroupsClient userGroups;
        private OrganizationGroupsClient organizationGroups;
        private PermissionsClient permissions;
        private EventsClient events;

        internal RequisitesClient(ClientSettings settings, IClusterClientFactory requisitesClusterClientFactory, IClusterClientFactory eventsClusterClientFactory)
        {
            // Only settings is checked for null; both factories are stored as given and passed to
            // sub-clients when those are first created.
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.eventsClusterClientFactory = eventsClusterClientFactory;
            this.requisitesClusterClientFactory = requisitesClusterClientFactory;
        }

        /// <summary>
        /// The first read creates the UsersClient and stores it in users; the ?? returns the stored
        /// one afterwards. The other properties follow the same pattern.
        /// </summary>
        public IUsersClient Users => users ?? (users = new UsersClient(settings, requisitesClusterClientFactory));

        public IOrganizationsClient Organizations => organizations ?? (organizations = new OrganizationsClient(settings, requisitesClusterClientFactory));

        public IRepresentativesClient Representatives => representatives ?? (representatives = new RepresentativesClient(settings, requisitesClusterClientFactory));

        public IUserGroupsClient UserGroups => userGroups ?? (userGroups = new UserGroupsClient(settings, requisitesClusterClientFactory));

        public IOrganizationGroupsClient OrganizationGroups => organizationGroups ?? (organizationGroups = new OrganizationGroupsClient(settings, requisitesClusterClientFactory));

        public IPermissionsClient Permissions => permissions ?? (permissions = new PermissionsClient(settings, requisitesClusterClientFactory));

        /// <summary>
        /// This is the only sub-client built from eventsClusterClientFactory rather than the
        /// requisites factory.
        /// </summary>
        public IEventsClient Events => events ?? (events = new EventsClient(settings, eventsClusterClientFactory));
    }
}

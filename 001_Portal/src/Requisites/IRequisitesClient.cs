/*
 * Gathers the requisites service's sub-clients behind one interface, each area a read-only
 * property, so callers reach every area through one object.
 */
using System;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;


namespace Portal.Requisites
{
    public interface IRequisitesClient
    {
        IUsersClient Users { get; }
        IOrganizationsClient Organizations { get; }
        IRepresentativesClient Representatives { get; }
        IUserGroupsClient UserGroups { get; }
        IOrganizationGroupsClient OrganizationGroups { get; }
        IPermissionsClient Permissions { get; }
        IEventsClient Events { get; }
    }
}

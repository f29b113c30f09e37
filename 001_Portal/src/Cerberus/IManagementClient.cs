/*
 * Groups the v1 Cerberus sub-clients, including three generations of constraints clients, behind
 * one object.
 */
using System;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Portal.CerberusV2;


namespace Portal.Cerberus
{
    public interface IManagementClient
    {
        IServicesClient Services { get; }
        IRolesClient Roles { get; }
        IUsersClient Users { get; }
        IConstraintsClient Constraints { get; }
        IConstraintsClientV2 ConstraintsV2 { get; }
        IConstraintsClientV2_1 ConstraintsV2_1 { get; }
        IPermissionsClient Permissions { get; }
        /// <summary>
        /// Names declared in Portal.Cerberus take precedence over the imported Portal.CerberusV2,
        /// so Objects, Principals, Assignments and OperationsGroups are the v1 interfaces despite
        /// same-named v2 ones.
        /// </summary>
        IObjectsClient Objects { get; }
        IPrincipalsClient Principals { get; }
        IAssignmentsClient Assignments { get; }
        IJobsClient Jobs { get; }
        IOperationsGroupsClient OperationsGroups { get; }
    }
}

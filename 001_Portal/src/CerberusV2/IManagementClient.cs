/*
 * Groups the v2 Cerberus sub-clients, from permissions and objects to integrations and
 * constraints, behind one object.
 */
using Portal.ClientEx.Cerberus.V2_2;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;


namespace Portal.CerberusV2
{
    public interface IManagementClient
    {
        IPermissionsClient Permissions { get; }
        IObjectsClient Objects { get; }
        IPrincipalsClient Principals { get; }
        IIntegrationsClient Integrations { get; }
        IAssignmentsClient Assignments { get; }
        /// <summary>
        /// Constraints is Portal.CerberusV2.IConstraintsClient, which works with the CerberusV2_1
        /// constraint types.
        /// </summary>
        IConstraintsClient Constraints { get; }
        IServicesClient Services { get; }
        IRolesClient Roles { get; }
        IOperationsGroupsClient OperationsGroups { get; }
    }
}

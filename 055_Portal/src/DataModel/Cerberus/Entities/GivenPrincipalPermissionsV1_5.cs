/*
 * Internal data holder pairing principal info with a PermissionsV1_5 set, whose lists use job
 * naming.
 */
namespace Portal.DataModel.Cerberus.Entities
{
    /// <summary>
    /// Используйте модуль Portal.DataModel.CerberusV2_2
    /// </summary>
    internal class GivenPrincipalPermissionsV1_5
    {
        public PrincipalInfo Principal { get; set; }
        public PermissionsV1_5 Permissions { get; set; }
    }
}

/*
 * Carries one change to role permissions as a list of roles to allow and a list to deny;
 * Newtonsoft.Json fills both through the internal constructor.
 */
namespace Portal.DataModel.CerberusV2_2.Entities.Integrations.Updates
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class PandoraPermissionsRolesUpdate
    {
        [JsonConstructor]
        internal PandoraPermissionsRolesUpdate(List<string> allowedRoles, List<string> deniedRoles)
        {
            AllowedRoles = allowedRoles;
            DeniedRoles = deniedRoles;
        }

        public IReadOnlyList<string> AllowedRoles { get; }

        public IReadOnlyList<string> DeniedRoles { get; }
    }
}

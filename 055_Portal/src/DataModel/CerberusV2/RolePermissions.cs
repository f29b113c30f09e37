using System.Collections.Generic;
using Newtonsoft.Json;

namespace Portal.DataModel.CerberusV2
{
    /// <summary>
    /// Каждая роль, принадлежащая принципалу и все дополнительные права роли
    /// </summary>
    public class RolePermissions
    {
        /// <summary>
        /// Role name paired with the extra permissions stored for that role.
        /// </summary>
        public string Role { get; set; }

        public List<Permission> Permissions { get; set; }
    }
}

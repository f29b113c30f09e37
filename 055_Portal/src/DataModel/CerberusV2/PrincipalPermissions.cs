using System.Collections.Generic;
using Newtonsoft.Json;

namespace Portal.DataModel.CerberusV2
{
    /// <summary>
    /// Все записанные для принципала права
    /// </summary>
    public class PrincipalPermissions
    {
        /// <summary>
        /// Holds only the permissions stored for the principal itself.
        /// </summary>
        public PrincipalInfo Principal { get; set; }

        public List<Permission> Permissions { get; set; }
    }
}

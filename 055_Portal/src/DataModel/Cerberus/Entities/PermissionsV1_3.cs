/*
 * Internal holder with a single list of allowed operation names and no default value.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus.Entities
{
    /// <summary>
    /// Используйте модуль Portal.DataModel.CerberusV2_2
    /// </summary>
    internal class PermissionsV1_3
    {
        public List<string> AllowedOperations { get; set; }
    }
}

/*
 * Pairs an Object with allowed operation names and allowed group names, groups given by name only,
 * unlike DetailedPermission.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Portal.DataModel.CerberusV2
{
    /// <summary>
    /// Дополнительные права пользователя/роли на объект
    /// </summary>    
    public class Permission
    {
        public Object Object { get; set; }

        public List<string> AllowedOperations { get; set; }

        public List<string> AllowedOperationsGroups { get; set; }
    }
}

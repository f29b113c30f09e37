/*
 * An obsolete type holding four lists of allowed and denied operations and operation groups,
 * exposed as read-only views and set once through an internal constructor.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Portal.DataModel.CerberusV2
{
    [Obsolete("Используйте модуль Portal.DataModel.CerberusV2_2")]
    public class PandoraPermissionsUpdate
    {
        /// <summary>
        /// Newtonsoft matches JSON properties to these parameters by name, so a parameter and its
        /// property must be renamed together.
        /// </summary>
        [JsonConstructor]
        internal PandoraPermissionsUpdate(
            List<string> allowedOperations, 
            List<string> deniedOperations, 
            List<string> allowedOperationsGroups, 
            List<string> deniedOperationsGroups)
        {
            AllowedOperations = allowedOperations;
            DeniedOperations = deniedOperations;
            DeniedOperationsGroups = deniedOperationsGroups;
            AllowedOperationsGroups = allowedOperationsGroups;
        }

        public IReadOnlyList<string> AllowedOperations { get; }
        public IReadOnlyList<string> DeniedOperations { get; }
        public IReadOnlyList<string> AllowedOperationsGroups { get; }
        public IReadOnlyList<string> DeniedOperationsGroups { get; }

    }
}

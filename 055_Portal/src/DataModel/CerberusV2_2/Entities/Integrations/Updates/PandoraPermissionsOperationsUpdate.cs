/*
 * Carries one change to operation permissions: allowed and denied operations plus allowed and
 * denied operation groups, all fixed at construction.
 */
namespace Portal.DataModel.CerberusV2_2.Entities.Integrations.Updates
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class PandoraPermissionsOperationsUpdate
    {
        /// <summary>
        /// Newtonsoft.Json uses this internal constructor when deserializing. Lists are stored as
        /// given, so a missing one stays null rather than becoming empty.
        /// </summary>
        [JsonConstructor]
        internal PandoraPermissionsOperationsUpdate(List<string> allowedOperations, List<string> deniedOperations, 
            List<string> allowedOperationsGroups, List<string> deniedOperationsGroups)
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

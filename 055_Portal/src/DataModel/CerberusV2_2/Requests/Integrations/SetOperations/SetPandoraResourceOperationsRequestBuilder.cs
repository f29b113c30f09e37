/*
 * Builds a request that sets operation permissions on one Pandora resource for a service. Four
 * independent sets collect allowed and denied operations and allowed and denied operation groups.
 * Every method merges into one set, ignores null input and returns the builder so calls chain.
 * Build copies the sets into a PandoraPermissionsOperationsUpdate and wraps it with the service
 * and resource id.
 */
namespace Portal.DataModel.CerberusV2_2.Requests.Integrations.SetOperations
{
    using System.Collections.Generic;
    using System.Linq;
    using Portal.DataModel.CerberusV2_2.Entities.Integrations.PandoraResource;
    using Portal.DataModel.CerberusV2_2.Entities.Integrations.Updates;

    public class SetPandoraResourceOperationsRequestBuilder
    {
        private readonly string service;
        private readonly PandoraResourceId id;
        /// <summary>
        /// Sets drop repeats: AllowOperations("read", "read") stores one entry. Each set is filled
        /// only by its own pair of methods, so allowing a name does not remove it from the denied
        /// set, and both lists can carry it.
        /// </summary>
        private readonly HashSet<string> allowedOperations;
        private readonly HashSet<string> deniedOperations;
        private readonly HashSet<string> allowedOperationsGroups;
        private readonly HashSet<string> deniedOperationsGroups;

        internal SetPandoraResourceOperationsRequestBuilder(string service, PandoraResourceId id)
        {
            this.service = service;
            this.id = id;
            // All four sets start empty, so a Build with no Allow or Deny calls yields four empty
            // lists rather than nulls.
            allowedOperations = new HashSet<string>();
            deniedOperations = new HashSet<string>();
            allowedOperationsGroups = new HashSet<string>();
            deniedOperationsGroups = new HashSet<string>();
        }

        public SetPandoraResourceOperationsRequestBuilder AllowOperations(params string[] operations)
        {
            if (operations != null)
                allowedOperations.UnionWith(operations);

            return this;
        }

        public SetPandoraResourceOperationsRequestBuilder AllowOperations(IEnumerable<string> operations)
        {
            if (operations != null)
                allowedOperations.UnionWith(operations);

            return this;
        }

        /// <summary>
        /// Denied operations go to their own set; this overload pair mirrors AllowOperations.
        /// </summary>
        public SetPandoraResourceOperationsRequestBuilder DenyOperations(params string[] operations)
        {
            if (operations != null)
                deniedOperations.UnionWith(operations);

            return this;
        }

        public SetPandoraResourceOperationsRequestBuilder DenyOperations(IEnumerable<string> operations)
        {
            if (operations != null)
                deniedOperations.UnionWith(operations);

            return this;
        }

        /// <summary>
        /// Groups are kept apart from single operations, so the same name may appear both as an
        /// operation and as a group.
        /// </summary>
        public SetPandoraResourceOperationsRequestBuilder AllowOperationsGroups(params string[] operationsGroups)
        {
            if (operationsGroups != null)
                allowedOperationsGroups.UnionWith(operationsGroups);

            return this;
        }

        public SetPandoraResourceOperationsRequestBuilder AllowOperationsGroups(IEnumerable<string> operationsGroups)
        {
            if (operationsGroups != null)
                allowedOperationsGroups.UnionWith(operationsGroups);

            return this;
        }

        public SetPandoraResourceOperationsRequestBuilder DenyOperationsGroups(params string[] operationsGroups)
        {
            if (operationsGroups != null)
                deniedOperationsGroups.UnionWith(operationsGroups);

            return this;
        }

        public SetPandoraResourceOperationsRequestBuilder DenyOperationsGroups(IEnumerable<string> operationsGroups)
        {
            if (operationsGroups != null)
                deniedOperationsGroups.UnionWith(operationsGroups);

            return this;
        }

        public SetPandoraResourceOperationsRequest Build()
        {
            // ToList copies each set, so Allow or Deny calls after Build leave the built update as
            // it was; list order follows the set and is not defined.
            var update = new PandoraPermissionsOperationsUpdate(
                allowedOperations.ToList(),
                deniedOperations.ToList(),
                allowedOperationsGroups.ToList(),
                deniedOperationsGroups.ToList());
            return new SetPandoraResourceOperationsRequest(service, id, update);
        }
    }
}

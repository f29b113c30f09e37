/*
 * Builds a create-integration request whose target is a single object with its allowed operations
 * and operation groups. The inherited builder collects the service and owners. Its Build calls
 * CreateCerberusTarget here, which turns the gathered sets into a CerberusTargetObject.
 */
namespace Portal.DataModel.CerberusV2_2.Requests.Integrations.Create
{
    using System.Collections.Generic;
    using System.Linq;
    using Portal.DataModel.CerberusV2;
    using Portal.DataModel.CerberusV2_2.Entities.Integrations.CerberusTarget;

    public class CreatePandoraResourceIntegrationForObjectRequestBuilder : 
        CreatePandoraResourceIntegrationRequestBuilder<CreatePandoraResourceIntegrationForObjectRequestBuilder>
    {
        private readonly Object objectName;
        /// <summary>
        /// Sets drop repeats, so adding "read" twice and "write" once leaves two entries; the order
        /// they come out in is not defined.
        /// </summary>
        private readonly HashSet<string> allowedOperations = new HashSet<string>();
        private readonly HashSet<string> allowedOperationsGroups = new HashSet<string>();

        public CreatePandoraResourceIntegrationForObjectRequestBuilder(string service, Object @object) : base(service)
        {
            objectName = @object;
        }

        public CreatePandoraResourceIntegrationForObjectRequestBuilder AddAllowedOperations(
            params string[] allowedOperations)
        {
            // A null argument is skipped and the builder is returned unchanged, so calls can be
            // chained without checks.
            if (allowedOperations != null)
                this.allowedOperations.UnionWith(allowedOperations);

            return this;
        }

        public CreatePandoraResourceIntegrationForObjectRequestBuilder AddAllowedOperations(
            IEnumerable<string> allowedOperations)
        {
            if (allowedOperations != null)
                this.allowedOperations.UnionWith(allowedOperations);

            return this;
        }

        public CreatePandoraResourceIntegrationForObjectRequestBuilder AddAllowedOperationsGroups(
            params string[] allowedOperationsGroups)
        {
            if (allowedOperationsGroups != null)
                this.allowedOperationsGroups.UnionWith(allowedOperationsGroups);

            return this;
        }

        public CreatePandoraResourceIntegrationForObjectRequestBuilder AddAllowedOperationsGroups(
            IEnumerable<string> allowedOperationsGroups)
        {
            if (allowedOperationsGroups != null)
                this.allowedOperationsGroups.UnionWith(allowedOperationsGroups);

            return this;
        }

        protected override ICerberusTarget CreateCerberusTarget()
        {
            // ToList copies each set, so operations added after Build do not show up in a target
            // already built.
            return new CerberusTargetObject(objectName, allowedOperations.ToList(), allowedOperationsGroups.ToList());
        }
    }
}

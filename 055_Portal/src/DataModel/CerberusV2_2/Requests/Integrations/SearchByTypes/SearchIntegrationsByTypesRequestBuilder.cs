/*
 * Gathers target types and external target types into sets for a by-types search request, then
 * builds the request with the service name. Each Add method merges into its set, drops repeats and
 * returns the builder for chaining. The params overloads forward to the IEnumerable ones.
 */
namespace Portal.DataModel.CerberusV2_2.Requests.Integrations.SearchByTypes
{
    using System.Collections.Generic;
    using System.Linq;
    using Portal.DataModel.CerberusV2_2.Entities.Integrations.CerberusTarget;
    using Portal.DataModel.CerberusV2_2.Entities.Integrations.ExternalTarget;

    public class SearchIntegrationsByTypesRequestBuilder
    {
        private readonly string service;
        private readonly HashSet<CerberusTargetType> cerberusTargetTypesSet = new HashSet<CerberusTargetType>();
        private readonly HashSet<ExternalTargetType> externalTargetTypesSet = new HashSet<ExternalTargetType>();

        public SearchIntegrationsByTypesRequestBuilder(string service)
        {
            this.service = service;
        }

        public SearchIntegrationsByTypesRequestBuilder AddCerberusTargetTypes(
            IEnumerable<CerberusTargetType> cerberusTargetTypes)
        {
            if (cerberusTargetTypes != null)
                cerberusTargetTypesSet.UnionWith(cerberusTargetTypes);

            return this;
        }

        public SearchIntegrationsByTypesRequestBuilder AddCerberusTargetTypes(
            params CerberusTargetType[] cerberusTargetTypes)
        {
            // AsEnumerable returns the array itself, so a null params array reaches the null check
            // in the other overload and is skipped.
            return AddCerberusTargetTypes(cerberusTargetTypes.AsEnumerable());
        }

        public SearchIntegrationsByTypesRequestBuilder AddExternalTargetTypes(
            IEnumerable<ExternalTargetType> externalTargetTypes)
        {
            if (externalTargetTypes != null)
                externalTargetTypesSet.UnionWith(externalTargetTypes);

            return this;
        }

        public SearchIntegrationsByTypesRequestBuilder AddExternalTargetTypes(
            params ExternalTargetType[] externalTargetTypes)
        {
            return AddExternalTargetTypes(externalTargetTypes.AsEnumerable());
        }

        public SearchIntegrationsByTypesRequest Build()
        {
            // The sets become the filters directly, since HashSet<T> implements
            // IReadOnlyCollection<T>. Adding the same type twice leaves it once: Role, Role gives
            // one filter entry.
            return new SearchIntegrationsByTypesRequest(service, cerberusTargetTypesSet, externalTargetTypesSet);
        }
    }
}

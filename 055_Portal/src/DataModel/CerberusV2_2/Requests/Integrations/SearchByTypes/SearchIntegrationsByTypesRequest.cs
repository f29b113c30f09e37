/*
 * Holds a request to search integrations by target kinds: the service name plus filters for target
 * types and external target types. It is made through Create and the returned builder, or by
 * Newtonsoft.Json through the internal constructor.
 */
namespace Portal.DataModel.CerberusV2_2.Requests.Integrations.SearchByTypes
{
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Portal.DataModel.CerberusV2;
    using Portal.DataModel.CerberusV2_2.Entities.Integrations.CerberusTarget;
    using Portal.DataModel.CerberusV2_2.Entities.Integrations.ExternalTarget;

    public class SearchIntegrationsByTypesRequest : IServiceNameRequest
    {
        [JsonConstructor]
        internal SearchIntegrationsByTypesRequest(
            string service,
            IReadOnlyCollection<CerberusTargetType> cerberusTargetTypesFilter,
            IReadOnlyCollection<ExternalTargetType> externalTargetTypesFilter)
        {
            Service = service;
            CerberusTargetTypesFilter = cerberusTargetTypesFilter;
            // A null filter, such as one from JSON with the field missing, becomes an empty list,
            // so the properties never return null.
            if (CerberusTargetTypesFilter == null)
                CerberusTargetTypesFilter = new List<CerberusTargetType>();
            ExternalTargetTypesFilter = externalTargetTypesFilter;
            if (ExternalTargetTypesFilter == null)
                ExternalTargetTypesFilter = new List<ExternalTargetType>();
        }

        public string Service { get; }

        public IReadOnlyCollection<CerberusTargetType> CerberusTargetTypesFilter { get; }
        public IReadOnlyCollection<ExternalTargetType> ExternalTargetTypesFilter { get; }

        /// <summary>
        /// Returns a new builder with no type filters yet; calling Build on it produces this
        /// request.
        /// </summary>
        public static SearchIntegrationsByTypesRequestBuilder Create(string service)
        {
            return new SearchIntegrationsByTypesRequestBuilder(service);
        }
    }
}

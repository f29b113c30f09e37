/*
 * Abstract base for requests that search integrations by one target key, either a role or an
 * object. A subclass fixes CerberusTargetType and ExternalTargetType. Because the concrete
 * constructors are internal, callers outside the assembly use the static factories.
 */
namespace Portal.DataModel.CerberusV2_2.Requests.Integrations.SearchByCerberusId
{
    using Portal.DataModel.CerberusV2;
    using Portal.DataModel.CerberusV2_2.Entities.Integrations.CerberusTarget;
    using Portal.DataModel.CerberusV2_2.Entities.Integrations.ExternalTarget;

    public abstract class SearchIntegrationsByCerberusIdRequest : IServiceNameRequest, IExternalTargetRequest
    {
        protected SearchIntegrationsByCerberusIdRequest(string service)
        {
            Service = service;
        }

        public string Service { get; }

        public static SearchIntegrationsPandoraRoleResourceRequest CreateForPandoraRoleResource(
            string service,
            string role)
        {
            return new SearchIntegrationsPandoraRoleResourceRequest(service, role);
        }

        public static SearchIntegrationsPandoraObjectResourceRequest CreateForPandoraObjectResource(
            string service,
            Object @object)
        {
            return new SearchIntegrationsPandoraObjectResourceRequest(service, @object);
        }

        /// <summary>
        /// Each concrete request reports which kind of target its key names, such as Role for a
        /// role search.
        /// </summary>
        public abstract CerberusTargetType CerberusTargetType { get; }
        public abstract ExternalTargetType ExternalTargetType { get; }
    }
}

/*
 * Middle layer of the by-id search requests; it fixes the external target type to PandoraResource
 * for both the role and object variants.
 */
namespace Portal.DataModel.CerberusV2_2.Requests.Integrations.SearchByCerberusId
{
    using Portal.DataModel.CerberusV2_2.Entities.Integrations.ExternalTarget;

    public abstract class SearchIntegrationsPandoraResourceByCerberusIdRequest : SearchIntegrationsByCerberusIdRequest
    {
        protected SearchIntegrationsPandoraResourceByCerberusIdRequest(string service) : base(service)
        {
        }

        public override ExternalTargetType ExternalTargetType => ExternalTargetType.PandoraResource;
    }
}

/*
 * Searches integrations by one object: it carries that object and reports Object as its target
 * type, while the external type comes from the Pandora resource base.
 */
namespace Portal.DataModel.CerberusV2_2.Requests.Integrations.SearchByCerberusId
{
    using Portal.DataModel.CerberusV2;
    using Portal.DataModel.CerberusV2_2.Entities.Integrations.CerberusTarget;

    public class SearchIntegrationsPandoraObjectResourceRequest : SearchIntegrationsPandoraResourceByCerberusIdRequest
    {
        internal SearchIntegrationsPandoraObjectResourceRequest(string service, Object objectName) : base(service)
        {
            ObjectName = objectName;
        }

        public Object ObjectName { get; }

        public override CerberusTargetType CerberusTargetType => CerberusTargetType.Object;
    }
}

/*
 * Searches integrations by one role name: it carries that role and reports Role as its target
 * type, taking the external type from the base.
 */
namespace Portal.DataModel.CerberusV2_2.Requests.Integrations.SearchByCerberusId
{
    using Portal.DataModel.CerberusV2_2.Entities.Integrations.CerberusTarget;

    public class SearchIntegrationsPandoraRoleResourceRequest : SearchIntegrationsPandoraResourceByCerberusIdRequest
    {
        internal SearchIntegrationsPandoraRoleResourceRequest(string service, string role) : base(service)
        {
            Role = role;
        }

        public string Role { get; }

        public override CerberusTargetType CerberusTargetType => CerberusTargetType.Role;
    }
}

// Request and response types the Portal clients use that no part holds; written from the clients' calls.

namespace Portal.DataModel.CerberusV2_2.Requests.Integrations
{
    /// <summary>
    /// Removes the integration of an external target from a service.
    /// </summary>
    public class DeleteIntegrationRequest : Portal.DataModel.CerberusV2.IServiceNameRequest
    {
        public string Service { get; set; }

        public Entities.Integrations.ExternalTarget.IExternalTargetId ExternalTarget { get; set; }
    }

}

namespace Portal.DataModel.CerberusV2_2.Requests.Integrations.SetRoles
{
    /// <summary>
    /// Changes the roles granted on a Pandora resource in a service.
    /// </summary>
    public class SetPandoraResourceRolesRequest : Portal.DataModel.CerberusV2.IServiceNameRequest
    {
        public string Service { get; set; }

        public Entities.Integrations.PandoraResource.PandoraResourceId Id { get; set; }

        public Entities.Integrations.Updates.PandoraPermissionsRolesUpdate Update { get; set; }
    }

}

namespace Portal.DataModel.CerberusV2_2.Responses.Integrations
{
    /// <summary>
    /// A refused resource creation (409) that names the resource already holding the data.
    /// </summary>
    public class CreatePandoraResourceErrorResponse : Portal.Common.ErrorResponse
    {
        public Entities.Integrations.PandoraResource.PandoraResourceId ConflictingPandoraResourceId { get; set; }
    }

    public class GetIntegrationsResponse
    {
    }

}

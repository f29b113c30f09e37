// Request and response types the Portal clients use that no part holds; written from the clients' calls.

namespace Portal.DataModel.CerberusV2_2.Requests.Integrations
{
    public class DeleteIntegrationRequest
    {
    }

}

namespace Portal.DataModel.CerberusV2_2.Requests.Integrations.SetRoles
{
    public class SetPandoraResourceRolesRequest
    {
    }

}

namespace Portal.DataModel.CerberusV2_2.Responses.Integrations
{
    public class GetIntegrationsResponse
    {
    }

}

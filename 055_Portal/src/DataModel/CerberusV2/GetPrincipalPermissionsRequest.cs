/*
 * Immutable request naming a service and the single principal whose permissions are asked for.
 * Both values are fixed at construction.
 */
namespace Portal.DataModel.CerberusV2
{
    public class GetPrincipalPermissionsRequest : IServiceNameRequest
    {
        public GetPrincipalPermissionsRequest(string service, Cerberus.Principal principal)
        {
            Service = service;
            Principal = principal;
        }

        public string Service { get; }
        public Cerberus.Principal Principal { get; }
    }
}

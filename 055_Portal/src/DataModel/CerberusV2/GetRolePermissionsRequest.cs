/*
 * Immutable request pairing a service name with the one role whose permissions are requested.
 */
namespace Portal.DataModel.CerberusV2
{
    public class GetRolePermissionsRequest : IServiceNameRequest
    {
        public GetRolePermissionsRequest(string service, string role)
        {
            Service = service;
            Role = role;
        }

        public string Service { get; }
        public string Role { get; }
    }
}

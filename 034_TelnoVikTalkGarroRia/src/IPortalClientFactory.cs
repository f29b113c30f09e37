/*
 * Contract for producing portal clients, either as a service or with a service user.
 */
using Portal.Common;

namespace TelnoVik.Talk.GarroRia;

public interface IPortalClientFactory
{
    IPortalClient CreateServiceClient();
    IPortalClient CreateClientWithServiceUser();
}

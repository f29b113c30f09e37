/*
 * Contract for producing an OpenID Connect identity client for the portal.
 */
using Portal.OpenIdConnect.Client;

namespace TelnoVik.Talk.GarroRia;

public interface IPortalIdentityClientFactory
{
    IIdentityClient CreateIdentityClient();
}

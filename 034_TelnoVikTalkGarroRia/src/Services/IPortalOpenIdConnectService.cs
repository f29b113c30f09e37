/*
 * Contract that asynchronously returns an access token string for a portal user and scope.
 */
namespace TelnoVik.Talk.GarroRia.Services;

public interface IPortalOpenIdConnectService
{
    Task<string> GetAccessToken(string portalUserId, string scope);
}

/*
 * Makes no identity call: every request yields a completed task whose token is null.
 */
namespace TelnoVik.Talk.GarroRia.Services;

public class NoopPortalOpenIdConnectService : IPortalOpenIdConnectService
{
    public Task<string> GetAccessToken(string portalUserId, string scope)
    {
        return Task.FromResult<string>(null!);
    }
}

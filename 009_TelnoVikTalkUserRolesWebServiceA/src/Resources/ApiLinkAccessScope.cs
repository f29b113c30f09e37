/*
 * Three link-access scopes, with None as the zero default.
 */
namespace TelnoVik.Talk.UserRoles.WebService.Api.Resources
{
    public enum ApiLinkAccessScope
    {
        None,
        Domain,
        Global,
    }
}

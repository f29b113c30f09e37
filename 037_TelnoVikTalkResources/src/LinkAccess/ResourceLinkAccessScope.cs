/*
 * Link scopes, ordered from narrowest to widest by the scope comparisons.
 */
namespace TelnoVik.Talk.Resources.LinkAccess
{
    public enum ResourceLinkAccessScope
    {
        None,
        Domain,
        Global
    }
}

/*
 * Link-access setting as a value-equal record holding only its scope.
 */
namespace TelnoVik.Talk.Resources.LinkAccess
{
    public record ResourceLinkAccess(ResourceLinkAccessScope Scope);
}

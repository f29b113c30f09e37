/*
 * Marks a type that exposes its link-access setting.
 */
namespace TelnoVik.Talk.Resources.LinkAccess
{
    public interface IResourceLinkAccessible
    {
        ResourceLinkAccess LinkAccess { get; }
    }
}

/*
 * Distinguishes whether a resource access change grants or revokes access.
 */
namespace TelnoVik.Talk.Resources.Events.Internal
{
    public enum ResourceAccessType
    {
        Grant,
        Revoke,
    }
}

/*
 * Limits a resource search to one user or a whole domain.
 */
namespace TelnoVik.Talk.Resources;

public enum ResourceSearchScope
{
    User,
    Domain,
}

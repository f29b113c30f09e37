/*
 * Chooses which resources in a domain a membership search returns.
 */
using TelnoVik.Talk.Common.Users;

namespace TelnoVik.Talk.Resources
{
    public enum ResourceMembership
    {
        All,
        OwnedByUser,
        AvailableToUser,
    }
}

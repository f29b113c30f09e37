/*
 * Selects whether a user-based filter keeps or drops the listed users.
 */
namespace TelnoVik.Talk.Resources.Events.Internal;

public enum ResourceUsersFilterRule
{
    Include,
    Exclude
}

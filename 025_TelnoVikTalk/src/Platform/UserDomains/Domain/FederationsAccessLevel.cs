/*
 * Two federation access levels, numbered from 1, so zero matches neither.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public enum FederationsAccessLevel
{
    AcceptOnly = 1,

    Full = 2,
}

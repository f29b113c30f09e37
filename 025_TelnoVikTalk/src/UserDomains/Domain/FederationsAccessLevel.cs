/*
 * How widely a domain takes part in federations.
 */
namespace TelnoVik.Talk.UserDomains.Domain;

public enum FederationsAccessLevel
{
    AcceptOnly = 1,
    Full = 2
}

/*
 * Internal APIs an application can target, numbered from one.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Applications.Domain
{
    public enum InternalApiName
    {
        Users = 1,
        Relay = 2
    }
}

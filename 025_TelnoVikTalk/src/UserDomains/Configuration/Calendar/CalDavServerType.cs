/*
 * Kinds of CalDAV server; Auto is zero, the default.
 */
namespace TelnoVik.Talk.UserDomains.Configuration.Calendar
{
    public enum CalDavServerType
    {
        Auto = 0,
        CommuniGate = 1,
        Zimbra = 2,
        Universal = 3
    }
}

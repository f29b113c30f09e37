/*
 * Areas an application can be granted access to. They serve as keys of DomainApplication.Scopes
 * and are stored by name through the registered enum serializer.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Applications.Domain
{
    public enum ScopeType
    {
        Profiles = 1,
        Calendar = 2,
        CalendarControl = 3,
        Rooms = 4,
        Reporting = 5,
        Kiosk = 6,
        Recording = 7,
        Routing = 8,
        OnlineStats = 9,
        Applications = 10,
        Roles = 11,
        CorpTelephony = 12,
        SpectatorRegistration = 13,
        Federations = 14
    }
}

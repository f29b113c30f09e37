/*
 * Four product kinds, implicitly numbered 0 to 3 in declaration order.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public enum ProductType
    {
        Vcs,
        Webinar,
        Broadcast,
        Messenger
    }
}

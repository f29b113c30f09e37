/*
 * Value-equal struct of three independent flags for event kinds.
 */
namespace TelnoVik.Talk.UserDomains.Domain
{
    public record struct EventType(
        bool EnabledWebinars,
        bool EnabledBroadcasts,
        bool EnabledRtmpBroadcasts);
}

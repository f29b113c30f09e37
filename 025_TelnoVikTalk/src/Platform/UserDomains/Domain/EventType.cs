/*
 * Three event flags, compared by value as a record struct.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public record struct EventType(bool EnabledWebinars, bool EnabledBroadcasts, bool EnabledRtmpBroadcasts);

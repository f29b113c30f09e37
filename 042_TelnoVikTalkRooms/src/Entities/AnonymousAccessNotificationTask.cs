/*
 * Stored record tying a domain and room name to an anonymous access expiration time; its Id can
 * only be set privately.
 */
using Backyard.Data;

using TelnoVik.Talk.Common.Attributes;

namespace TelnoVik.Talk.Rooms.Entities;

public class AnonymousAccessNotificationTask : IHasPrimaryKey<string>
{
    [UsedAsBsonConstructor]
    public AnonymousAccessNotificationTask()
    {
    }

    public string Id { get; private set; }

    public string DomainId { get; init; }

    public string RoomName { get; init; }

    public DateTime AnonymousAccessExpirationDate { get; init; }
}

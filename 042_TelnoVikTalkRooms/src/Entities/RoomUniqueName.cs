/*
 * Identifies a room by its name together with its domain, with value equality over both fields and
 * a rule for recognising session-hall names.
 */
using System;

using JetBrains.Annotations;

namespace TelnoVik.Talk.Rooms.Entities;

public class RoomUniqueName
{
    public string RoomName { get; set; } = null!;
    public string DomainId { get; set; } = null!;

    public static RoomUniqueName Create(string roomName, string domainId) => new RoomUniqueName {RoomName = roomName, DomainId = domainId};

    public bool IsSessionHall()
    {
        // A name containing '@' anywhere counts as a session hall.
        return RoomName.Contains('@');
    }

    [Pure]
    public override bool Equals(object? obj)
    {
        if (obj is not RoomUniqueName other)
            return false;

        return Equals(other);
    }

    [Pure]
    public override int GetHashCode() => HashCode.Combine(RoomName, DomainId);

    [Pure]
    private bool Equals(RoomUniqueName other)
    {
        return RoomName == other.RoomName && DomainId == other.DomainId;
    }
}

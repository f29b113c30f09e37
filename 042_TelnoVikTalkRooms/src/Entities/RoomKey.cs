/*
 * Value key made of domain id and room name. Equality compares both strings ordinally and the hash
 * combines both, so it works as a dictionary or set key.
 */
namespace TelnoVik.Talk.Rooms.Entities;

public readonly struct RoomKey
{
    public RoomKey(string domainId, string roomName)
    {
        DomainId = domainId;
        RoomName = roomName;
    }

    public string DomainId { get; init; }
    public string RoomName { get; init; }

    public bool Equals(RoomKey other)
    {
        return DomainId == other.DomainId && RoomName == other.RoomName;
    }

    public override bool Equals(object? obj)
    {
        return obj is RoomKey other && Equals(other);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(DomainId, RoomName);
    }

    public override string ToString()
    {
        // For example, this yields "RoomKey{DomainId: d1, RoomName: r1}".
        return $"{nameof(RoomKey)}{{{nameof(DomainId)}: {DomainId}, {nameof(RoomName)}: {RoomName}}}";
    }
}

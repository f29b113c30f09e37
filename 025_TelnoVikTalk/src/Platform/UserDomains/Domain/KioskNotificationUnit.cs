/*
 * Identifies a kiosk notification target by email and user key and gives it value equality over
 * both. Two units are equal when both strings match ordinally, with case and nulls counted, and an
 * object of a different runtime type is never equal. The hash combines the same two values, so
 * equal units hash alike.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class KioskNotificationUnit : IEquatable<KioskNotificationUnit>
{
    public string? Email { get; set; }
    public string? UserKey { get; set; }

    public bool Equals(KioskNotificationUnit? other)
    {
        if (other == null)
            return false;

        if (ReferenceEquals(this, other))
            return true;

        return Email == other.Email && UserKey == other.UserKey;
    }

    public override bool Equals(object? obj)
    {
        if (obj == null)
            return false;

        if (ReferenceEquals(this, obj))
            return true;

        if (obj.GetType() != GetType())
            return false;

        return Equals((KioskNotificationUnit)obj);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(Email, UserKey);
    }

    public override string ToString()
    {
        return $"email: {Email}, userId: {UserKey}";
    }
}

/*
 * Kiosk notification target identified by an email and a user key, with value equality over both.
 * Strings compare ordinally and two nulls match, Equals(object) also requires the exact same
 * runtime type, and GetHashCode combines the same two fields. Both properties must therefore stay
 * unchanged while an instance sits in a hashed collection.
 */
using System;

namespace TelnoVik.Talk.UserDomains.Domain
{
    public class KioskNotificationUnit : IEquatable<KioskNotificationUnit>
    {
        public string? Email { get; set; }

        public string? UserKey { get; set; }

        public bool Equals(KioskNotificationUnit? other)
        {
            if (other == null)
                return false;

            return ReferenceEquals(this, other) || (Email == other.Email && UserKey == other.UserKey);
        }

        public override bool Equals(object? obj)
        {
            if (obj == null)
                return false;

            return ReferenceEquals(this, obj) || (obj.GetType() == GetType() && Equals((KioskNotificationUnit)obj));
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
}

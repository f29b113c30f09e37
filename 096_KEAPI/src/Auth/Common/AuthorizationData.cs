/*
 * Immutable pair of a token and a session id with value equality, so two instances holding equal
 * strings compare equal.
 */
using System;

namespace KE.API.Auth.Common
{
    public class AuthorizationData : IEquatable<AuthorizationData>
    {
        public AuthorizationData(string token, string sid)
        {
            Token = token;
            Sid = sid;
        }

        public string Token { get; }

        public string Sid { get; }

        public bool Equals(AuthorizationData other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // string.Equals is ordinal and case-sensitive. Two null fields count as equal.
            return string.Equals(Token, other.Token) && string.Equals(Sid, other.Sid);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Requires the exact same runtime type, so a subclass instance never equals a base
            // instance.
            if (obj.GetType() != GetType())
                return false;
            return Equals((AuthorizationData)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Null fields hash to 0. Token's hash is multiplied by 397 and XORed with Sid's,
                // and unchecked lets the multiplication wrap on overflow.
                return ((Token != null ? Token.GetHashCode() : 0) * 397) ^ (Sid != null ? Sid.GetHashCode() : 0);
            }
        }
    }
}

/*
 * Immutable header name and value pair with value equality, comparing both fields ordinally and
 * case-sensitively.
 */
using System;

namespace KE.API.Auth.Common
{
    public class AuthorizationHeader : IEquatable<AuthorizationHeader>
    {
        public AuthorizationHeader(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public string Value { get; }

        public bool Equals(AuthorizationHeader other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return string.Equals(Name, other.Name) && string.Equals(Value, other.Value);
        }

        /// <summary>
        /// A different runtime type never compares equal, even with the same fields.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != GetType())
                return false;
            return Equals((AuthorizationHeader)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Same combining scheme as AuthorizationData: Name's hash times 397, XORed with
                // Value's hash, with null fields counted as 0.
                return ((Name != null ? Name.GetHashCode() : 0) * 397) ^ (Value != null ? Value.GetHashCode() : 0);
            }
        }
    }
}

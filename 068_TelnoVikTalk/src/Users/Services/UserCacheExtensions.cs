/*
 * Builds a cache key from a user's domain id and email, comparing both fields by value so the key
 * works in dictionaries.
 */
using System;

namespace TelnoVik.Talk.Users.Services
{
    internal static class UserCacheExtensions
    {
        public static UserEmailCacheKey GetEmailCacheKey(this Domain.User user)
        {
            return new UserEmailCacheKey(user.DomainId, user.Email);
        }
    }

    internal struct UserEmailCacheKey
    {
        public UserEmailCacheKey(string domainId, string email)
        {
            DomainId = domainId;
            Email = email;
        }

        public string DomainId;
        public string Email;

        public bool Equals(UserEmailCacheKey other)
        {
            // String equality here is ordinal and case-sensitive, so "A@x" and "a@x" give
            // different keys.
            return DomainId == other.DomainId && Email == other.Email;
        }

        public override bool Equals(object obj)
        {
            return obj is UserEmailCacheKey other && Equals(other);
        }

        public override int GetHashCode()
        {
            // Combines the same two fields as Equals, so equal keys hash alike; null fields are
            // accepted.
            return HashCode.Combine(DomainId, Email);
        }
    }
}

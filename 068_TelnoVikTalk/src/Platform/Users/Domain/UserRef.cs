/*
 * Wraps a user id. Create throws ArgumentException for null, empty or whitespace ids, so every
 * instance holds a non-blank Id.
 */
using System;

namespace TelnoVik.Talk.Platform.Users.Domain
{
    public class UserRef
    {
        private UserRef(string userId)
        {
            if (string.IsNullOrWhiteSpace(userId))
                throw new ArgumentException("userId");
            Id = userId;
        }

        public string Id { get; private set; }

        public static UserRef Create(string userId)
        {
            return new UserRef(userId);
        }
    }
}

/*
 * Identifies a participant as either a registered user, built by Create with an id, names and key,
 * or an anonymous one, built by CreateAnonymous with a name and AnonymousId. A null or empty
 * UserId marks the anonymous case, and ParticipantId and Equals choose which id to use from that.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace TelnoVik.Talk.Platform.Users.Domain
{
    public class UserInfo
    {
        // Для десериализации из MongoDb
        public UserInfo()
        {
        }

        // Для создания анонимного пользователя
        private UserInfo(string anonymousName, string anonymousId)
        {
            AnonymousName = anonymousName;
            AnonymousId = anonymousId;
        }

        // Для NORMAL, KIOSK пользователя
        private UserInfo(string userId, string surName, string firstName, string userKey, string login)
        {
            UserId = userId;
            SurName = surName;
            FirstName = firstName;
            UserKey = userKey;
            Login = login;
        }


        public string UserId { get; set; }

        public string UserKey { get; set; }

        public string AnonymousName { get; set; }

        public string AnonymousId { get; set; }

        /// <summary>
        /// True exactly when UserId is null or empty. A UserInfo deserialized without a stored
        /// UserId reads it back as empty, so it counts as anonymous.
        /// </summary>
        [MemberNotNullWhen(false, nameof(UserId), nameof(UserKey))]
        [MemberNotNullWhen(true, nameof(AnonymousId), nameof(AnonymousName))]
        public bool IsAnonymous => string.IsNullOrEmpty(UserId);

        public string? SurName { get; set; }

        public string? FirstName { get; set; }

        public string Login { get; }

        /// <summary>
        /// Example: an empty UserId with AnonymousId "guest-7" yields "guest-7".
        /// </summary>
        public string ParticipantId => IsAnonymous ? AnonymousId : UserId;


        /// <summary>
        /// A null part concatenates as empty, so a null SurName with FirstName "Anna" gives "
        /// Anna".
        /// </summary>
        public string GetSurnameFirstName()
        {
            return SurName + " " + FirstName;
        }

        /// <summary>
        /// Branches on this instance only: an anonymous this compares AnonymousId, otherwise UserId
        /// is compared.
        /// </summary>
        protected bool Equals(UserInfo other)
        {
            return IsAnonymous ? AnonymousId == other.AnonymousId : UserId == other.UserId;
        }

        public override bool Equals(object? obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires an exact type match, so a derived instance never equals a base one.
            if (obj.GetType() != GetType()) return false;
            return Equals((UserInfo)obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(UserId, AnonymousId);
        }

        public static UserInfo Create(string userId, string? surName, string? firstName, string userKey, string login)
        {
            return new UserInfo(userId, surName, firstName, userKey, login);
        }

        public static UserInfo CreateAnonymous(string name, string anonymousId)
        {
            return new UserInfo(name, anonymousId);
        }

        public void SetAnonymousName(string name)
        {
            AnonymousName = name;
        }
    }
}

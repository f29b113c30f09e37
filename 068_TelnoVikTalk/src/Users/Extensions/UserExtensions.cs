/*
 * Helpers mapping users and user references to User-type owners by their Id, and building a user
 * key that is unique across domains.
 */
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Users.Domain;

namespace TelnoVik.Talk.Users.Extensions
{
    public static class UserExtensions
    {
        public static Owner ToOwner(this User user)
            => Owner.Create(user.Id, OwnerType.User);

        public static Owner ToOwner(this UserRef userRef)
            => Owner.Create(userRef.Id, OwnerType.User);

        public static string ToUniqueKeyString(this IRegisteredUserKey userKey)
            => ToUniqueKeyString(userKey.DomainId, userKey.Key);

        /// <summary>
        /// Joins with a slash: domain "d1" and key "k2" give "d1/k2".
        /// </summary>
        public static string ToUniqueKeyString(string domainId, string userKey)
            => domainId + "/" + userKey;
    }
}

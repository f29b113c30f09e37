/*
 * Helpers that treat a UserInfo as either an anonymous or a registered user, switching on
 * IsAnonymous to pick the identifier and the log context fields.
 */
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Common.Log;
using TelnoVik.Talk.Users.Domain;

namespace TelnoVik.Talk.Users.Extensions
{
    public static class UserInfoExtensions
    {
        public static string GetId(this UserInfo user)
            => user.IsAnonymous ? user.AnonymousId : user.UserId;

        /// <summary>
        /// Prefixes keep the two id spaces apart: id 42 gives "anonymous_42" or "user_42", so the
        /// two never collide.
        /// </summary>
        public static string ToHashKey(this UserInfo user)
            => user.IsAnonymous ? "anonymous_" + user.AnonymousId : "user_" + user.UserId;

        public static LogContextScope CreateLogContextScope(this UserInfo user)
            => user.IsAnonymous
                   ? LogContextScope.Create(
                       ("anonId", user.AnonymousId),
                       ("anonName", user.AnonymousName))
                   : LogContextScope.Create(
                       ("userId", user.UserId),
                       ("userLogin", user.Login));
    }
}

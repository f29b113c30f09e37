/*
 * Extension methods that choose the identity fields of a UserInfo by its IsAnonymous flag.
 * Anonymous users are identified by AnonymousId, and registered ones by UserId.
 */
using JetBrains.Annotations;
using TelnoVik.Talk.Common.Log;
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Platform.Users.Extensions;

public static class UserInfoExtensions
{
    /// <summary>
    /// The chosen id field may be unset, so callers must handle null.
    /// </summary>
    [CanBeNull]
    public static string GetId(this UserInfo user)
    {
        return user.IsAnonymous ? user.AnonymousId : user.UserId;
    }

    public static string ToHashKey(this UserInfo user)
    {
        // The prefixes keep the two id spaces apart. Anonymous id "42" gives "anonymous_42", and
        // user id "42" gives "user_42".
        return user.IsAnonymous ? $"anonymous_{user.AnonymousId}" : $"user_{user.UserId}";
    }

    public static LogContextScope CreateLogContextScope(this UserInfo user)
    {
        // Anonymous users log their id and name, and registered users log their id and login, each
        // under distinct keys.
        return user.IsAnonymous
                   ? LogContextScope.Create(
                       ("anonId", user.AnonymousId),
                       ("anonName", user.AnonymousName)
                   )
                   : LogContextScope.Create(
                       ("userId", user.UserId),
                       ("userLogin", user.Login)
                   );
    }
}

/*
 * Extension methods that turn users into related value types and filter a user sequence by email.
 * Both ToOwner overloads build the owner the same way, from the id and OwnerType.User.
 */
using System.Collections.Generic;
using System.Linq;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Platform.Users.Extensions;

public static class UserExtensions
{
    public static Owner ToOwner(this User user) => Owner.Create(user.Id, OwnerType.User);

    public static Owner ToOwner(this UserRef userRef) => Owner.Create(userRef.Id, OwnerType.User);

    public static RegisteredUserKey ToRegisteredUserKey(this User user) => new RegisteredUserKey(user.DomainId, user.Key);

    public static UserInfo ToUserInfo(this User user) => UserInfo.Create(user.Id, user.Surname, user.Firstname, user.Key, user.Login);

    public static IEnumerable<User> OnlyWithEmail(this IEnumerable<User> users)
    {
        // Lazy filter that drops users whose Email is null or empty. Whitespace-only emails still
        // pass.
        return users.Where(user => !string.IsNullOrEmpty(user.Email));
    }
}

/*
 * Wraps a stored user record and an optional sign-in session as an actor with the record's id. The
 * display strings use the first non-null of email, login and key: with email null and login
 * "ivan", DisplayId is "пользователь ivan". Disabled follows the record's Inactive check. The
 * owner is a user owner with the same id, and the user info carries id, surname, first name, key
 * and login.
 */
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Actors;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.SignInTokens;

namespace TelnoVik.Talk.Actors.Entities;

public class RegisteredUserActor : Actor
{
    public RegisteredUserActor(UserDomain domain, User entity, SignInToken session)
        : base(domain)
    {
        Entity = entity;
        Session = session;
    }

    public User Entity { get; }
    public SignInToken Session { get; }

    public override ActorType Type => ActorType.User;
    public override string Id => Entity.Id;

    public string Key => Entity.Key;

    public override string UserFriendlyDisplayId => $"Пользователь {Entity.Email ?? Entity.Login ?? Key} ({Entity.GetFullname()})";
    public override string DisplayId => $"пользователь " + (Entity.Email ?? Entity.Login ?? Key);

    public override bool IsAnonymous => false;
    public override bool Disabled => Entity.Inactive();

    public override Owner ToOwner() => Owner.Create(Id, OwnerType.User);

    public override UserInfo AsUserInfo() => UserInfo.Create(Id, Entity.Surname, Entity.Firstname, Entity.Key, Entity.Login);
}

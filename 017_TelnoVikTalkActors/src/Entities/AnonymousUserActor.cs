/*
 * Represents an anonymous visitor with an id, a display name and possibly a sign-in session.
 * Unlike the fully anonymous actor, it yields an owner and anonymous user info keyed by its id.
 * For example, id "7" and name "Guest" display as "аноним #7 (Guest)". Name and session are null
 * when the actor is built from a bare reference.
 */
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Actors;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.SignInTokens;

namespace TelnoVik.Talk.Actors.Entities;

public class AnonymousUserActor : Actor
{
    public AnonymousUserActor(UserDomain domain, string id, string name, SignInToken session)
        : base(domain)
    {
        Id = id;
        Name = name;
        Session = session;
    }

    public override ActorType Type => ActorType.Anonymous;
    public override string Id { get; }
    public string Name { get; }
    public SignInToken Session { get; }
    public override string UserFriendlyDisplayId => "Аноним (" + Name + ")";
    public override string DisplayId => $"аноним #{Id} ({Name})";

    public override bool IsAnonymous => true;
    public override bool Disabled => false;
    public override Owner ToOwner() => Owner.Create(Id, OwnerType.Anonymous);
    public override UserInfo AsUserInfo() => UserInfo.CreateAnonymous(Name, Id);
}

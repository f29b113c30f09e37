/*
 * Represents a caller with no identity inside a domain. Its id is empty and it has no user info.
 * Every such caller maps to an anonymous owner with an empty id, and it is never disabled.
 */
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Actors;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Actors.Entities;

public class AnonymousActor : Actor
{
    public AnonymousActor(UserDomain domain)
        : base(domain)
    {
    }

    public override ActorType Type => ActorType.FullAnonymous;
    public override string Id => "";
    public override string UserFriendlyDisplayId => "Аноним";
    public override string DisplayId => "аноним";

    public override bool IsAnonymous => true;
    public override bool Disabled => false;
    public override Owner ToOwner() => Owner.Create("", OwnerType.Anonymous);
    public override UserInfo AsUserInfo() => null;
}

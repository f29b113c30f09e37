/*
 * Represents the system itself acting inside a domain. Its id is the fixed string "internal" and
 * its display id is "internal:" plus the domain id, so domain "d1" gives "internal:d1". It is
 * never anonymous or disabled, and it has no owner or user info.
 */
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Actors;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Actors.Entities;

public class InternalActor : Actor
{
    public InternalActor(UserDomain domain)
        : base(domain)
    {
        Id = "internal";
    }

    public override ActorType Type => ActorType.Internal;
    public override string Id { get; }
    public override string UserFriendlyDisplayId => "Внутренний актор для пространства " + Domain.ToUserFriendlyName();
    public override string DisplayId => "internal:" + Domain.Id;

    public override bool IsAnonymous => false;
    public override bool Disabled => false;
    public override Owner ToOwner() => null;
    public override UserInfo AsUserInfo() => null;
}

/*
 * Represents an internal client known only by a caller-given id. It is never anonymous or disabled
 * and gives no owner or user info. Both display strings show the id, so id "sync" gives
 * "внутренний клиент (sync)".
 */
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Actors;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Actors.Entities;

public class InternalClientActor : Actor
{
    public InternalClientActor(UserDomain domain, string id)
        : base(domain)
    {
        Id = id;
    }

    public override ActorType Type => ActorType.InternalClient;
    public override string Id { get; }
    public override string UserFriendlyDisplayId => "Внутренний клиент (" + Id + ")";
    public override string DisplayId => "внутренний клиент (" + Id + ")";
    public override bool IsAnonymous => false;
    public override bool Disabled => false;
    public override Owner ToOwner() => null;
    public override UserInfo AsUserInfo() => null;
}

/*
 * Wraps a domain application record as an actor whose id and names come from that record. It
 * counts as disabled once the record is removed or expired. Its owner is an application owner with
 * the record's id, and it gives no user info. Its scope checks go through
 * ActorExtensions.IsFeatureScopeAllowed.
 */
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Actors;
using TelnoVik.Talk.Platform.UserDomains.Applications.Domain;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Actors.Entities;

public class ApplicationActor : Actor
{
    public ApplicationActor(UserDomain domain, DomainApplication entity)
        : base(domain)
    {
        Entity = entity;
    }

    public DomainApplication Entity { get; }

    public override ActorType Type => ActorType.Application;
    public override string Id => Entity.Id;
    public override string UserFriendlyDisplayId => "Приложение '" + Entity.Name + "'";
    public override string DisplayId => $"приложение #{Entity.Id} '{Entity.Name}'";

    public override bool IsAnonymous => false;
    public override bool Disabled => Entity.IsRemoved || Entity.IsExpired();

    public override Owner ToOwner() => Owner.Create(Entity.Id, OwnerType.Application);
    public override UserInfo AsUserInfo() => null;
}

/*
 * Abstract base for every party that acts inside one user domain. The domain is fixed at
 * construction, and each subclass supplies its kind, id, display strings, anonymity, disabled
 * state and owner and user-info projections. Because it implements IActorRef, a full actor can go
 * wherever a bare reference is accepted.
 */
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Actors;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.SignInTokens;

namespace TelnoVik.Talk.Actors.Entities;

public abstract class Actor : IActorRef
{
    protected Actor(UserDomain domain)
    {
        Domain = domain;
    }

    public UserDomain Domain { get; }

    /// <summary>
    /// True only for the actor's own domain id.
    /// </summary>
    public bool CanAccessDomain(string domainId) => Domain.Id == domainId;

    public string DomainId => Domain.Id;

    public abstract ActorType Type { get; }
    public abstract string Id { get; }
    public abstract string UserFriendlyDisplayId { get; }
    public abstract string DisplayId { get; }
    public abstract bool IsAnonymous { get; }
    public abstract bool Disabled { get; }
    public abstract Owner ToOwner();
    public abstract UserInfo AsUserInfo();

    public override string ToString() => DisplayId;
}

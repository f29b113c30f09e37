/*
 * Domain, kind and id of an actor; both ActorRef and Actor implement it.
 */
using TelnoVik.Talk.Common.Actors;

namespace TelnoVik.Talk.Actors.Entities;

public interface IActorRef
{
    string DomainId { get; }
    ActorType Type { get; }
    string Id { get; }
}

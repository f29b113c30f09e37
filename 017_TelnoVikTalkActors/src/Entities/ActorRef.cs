/*
 * Immutable reference naming an actor by domain, kind and id. ActorsService turns it into a full
 * actor.
 */
using TelnoVik.Talk.Common.Actors;

namespace TelnoVik.Talk.Actors.Entities;

public class ActorRef : IActorRef
{
    public ActorRef(string domainId, ActorType type, string id)
    {
        DomainId = domainId;
        Type = type;
        Id = id;
    }

    public string DomainId { get; }
    public ActorType Type { get; }
    public string Id { get; }
}

/*
 * Resolves one reference, or a list within one domain, into full actors; references that are
 * already actors pass through.
 */
using TelnoVik.Talk.Actors.Entities;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Actors.Services;

public interface IActorsService
{
    public Task<Actor> EnsureActor(IActorRef actorRef);
    public Task<List<Actor>> EnsureActors(UserDomain domain, List<IActorRef> actorRefs);
}

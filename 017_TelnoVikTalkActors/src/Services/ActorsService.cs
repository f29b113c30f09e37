/*
 * Turns actor references into full actors, loading the user or application record each reference
 * names. A single reference gets its domain and record looked up one at a time, and a missing user
 * or application throws NotFoundException. A list for a known domain first loads every referenced
 * user and application in two batch queries, then builds each actor from those dictionaries. Both
 * paths go through GetActor, which dispatches on the reference kind via ActorExtensions.Calc.
 * References that are already actors pass through unchanged.
 */
using TelnoVik.Talk.Actors.Entities;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Actors;
using TelnoVik.Talk.Common.Exceptions;

using TelnoVik.Talk.Platform.UserDomains.Applications;
using TelnoVik.Talk.Platform.UserDomains.Applications.Domain;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Services;

namespace TelnoVik.Talk.Actors.Services;

public class ActorsService : IActorsService
{
    public ActorsService(IDomainApplicationService applicationsService,
                         IUsersService usersService,
                         IUserDomainsService userDomainsService)
    {
        _applicationsService = applicationsService;
        _usersService = usersService;
        _userDomainsService = userDomainsService;
    }

    public async Task<Actor> EnsureActor(IActorRef actorRef)
    {
        // An Actor already carries its domain and record, so it is returned as is with no lookup.
        if (actorRef is Actor actor)
            return actor;
        var domain = await _userDomainsService.EnsureDomainById(actorRef.DomainId, enrich: false);
        return await GetActor(actorRef, domain,
                              GetUser,
                              GetApplication);
    }

    public async Task<List<Actor>> EnsureActors(UserDomain domain, List<IActorRef> actorRefs)
    {
        // Only references that are not yet actors need loading. The application batch is queried
        // with the given domain's id alone.
        var userIds = actorRefs.Where(x => !(x is Actor) && x.Type == ActorType.User).Select(x => x.Id);
        var users = (await _usersService.GetByIds(userIds.ToArray())).ToDictionary(x => x.Id, x => x);
        var applicationIds = actorRefs.Where(x => !(x is Actor) && x.Type == ActorType.Application).Select(x => x.Id);
        var applications = (await _applicationsService.FindByIds(domain.Id, applicationIds.ToArray())).ToDictionary(x => x.Id);
        var list = new List<Actor>();
        foreach (var actorRef in actorRefs)
        {
            if (actorRef is Actor a)
                list.Add(a);
            else
            {
                // These lookups read the preloaded dictionaries, and an id absent from them makes
                // the indexer throw KeyNotFoundException. The application lambda ignores its
                // domain-id argument because the batch was already fetched for domain.Id.
                var actor = await GetActor(actorRef, domain,
                                           id => Task.FromResult(users[id]),
                                           (_, appId) => Task.FromResult(applications[appId]));
                list.Add(actor);
            }
        }

        return list;
    }

    private async Task<Actor> GetActor(IActorRef actorRef, UserDomain domain,
                                       Func<string, Task<User>> getUserFunc,
                                       Func<string, string, Task<DomainApplication>> getApplicationFunc)
    {
        // Anonymous user actors get a null name and session because a reference carries only the
        // id. Only the user and application branches await a record; the other branches complete
        // at once.
        return await actorRef.Calc<Task<Actor>>(
            () => Task.FromResult((Actor)new AnonymousActor(domain)),
            id => Task.FromResult((Actor)new AnonymousUserActor(domain, id, null, null)),
            async id => new RegisteredUserActor(domain, await getUserFunc(id), null),
            async id => new ApplicationActor(domain, await getApplicationFunc(actorRef.DomainId, id)),
            id => Task.FromResult((Actor)new InternalClientActor(domain, id)),
            () => Task.FromResult((Actor)new InternalActor(domain))
        );
    }

    private async Task<DomainApplication> GetApplication(string domainId, string id)
    {
        return await _applicationsService.FindById(domainId, id) ?? throw new NotFoundException("Не найдено приложение");
    }

    private async Task<User> GetUser(string id)
    {
        return await _usersService.GetById(id) ?? throw new NotFoundException("Не найден пользователь");
    }

    private readonly IDomainApplicationService _applicationsService;
    private readonly IUsersService _usersService;
    private readonly IUserDomainsService _userDomainsService;
}

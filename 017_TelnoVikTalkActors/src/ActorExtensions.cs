/*
 * Gives actors and bare actor references shared helpers: a colon-joined identifier, conversion of
 * user, anonymous and application records into actors for a domain, an application scope check,
 * and two Calc dispatchers that pick one of six callbacks by actor kind. The Calc over IActorRef
 * works from the stored Type and Id alone, so it needs no loaded record. ActorsService builds
 * every actor from a reference through it.
 */
using TelnoVik.Talk.Actors.Entities;
using TelnoVik.Talk.Common.Actors;
using TelnoVik.Talk.Platform.UserDomains.Applications.Domain;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Actors;

public static class ActorExtensions
{
    /// <summary>
    /// Joins domain, type and id with colons, e.g. domain "d1", type User, id "42" gives
    /// "d1:User:42"; used to name a reference in error messages.
    /// </summary>
    public static string GetGlobalId(this IActorRef actor) => $"{actor.DomainId}:{actor.Type}:{actor.Id}";
    
    /// <summary>
    /// Actors built by these three conversions carry no sign-in session. The anonymous one takes
    /// its id and name straight from the record.
    /// </summary>
    public static AnonymousUserActor ToActor(this Anonymous user, UserDomain domain) => new AnonymousUserActor(domain, user.Id, user.Name, null);
    public static RegisteredUserActor ToActor(this User user, UserDomain domain) => new RegisteredUserActor(domain, user, null);
    public static ApplicationActor ToActor(this DomainApplication application, UserDomain domain) => new ApplicationActor(domain, application);
    
    /// <summary>
    /// Passes when the application allows the scope with the requested restriction. A Contains
    /// request also passes when the scope is allowed with FullyOnly, but a FullyOnly request gets
    /// no such fallback.
    /// </summary>
    public static bool IsFeatureScopeAllowed(this ApplicationActor a, ScopeType scope, ScopeRestrictionType restrictionType) =>
        a.Entity.IsScopeAllowed(scope, restrictionType) ||
        /*совместимость со старыми настройками*/
        (restrictionType == ScopeRestrictionType.Contains && a.Entity.IsScopeAllowed(scope, ScopeRestrictionType.FullyOnly));

    /// <summary>
    /// Matches on the runtime class, and an Actor subclass not listed here throws
    /// InvalidOperationException naming its DisplayId. The full-anonymous and internal callbacks
    /// take no argument, while the other four receive the typed actor.
    /// </summary>
    public static TResult Calc<TResult>(this Actor actor,
                                        Func<TResult> forFullAnonymous,
                                        Func<AnonymousUserActor, TResult> forAnonymousUser,
                                        Func<RegisteredUserActor, TResult> forRegisteredUser,
                                        Func<ApplicationActor, TResult> forApplication,
                                        Func<InternalClientActor, TResult> forInternalClient,
                                        Func<TResult> forInternalActor)
    {
        return actor switch
            {
                AnonymousActor => forFullAnonymous(),
                AnonymousUserActor a => forAnonymousUser(a),
                RegisteredUserActor a => forRegisteredUser(a),
                ApplicationActor a => forApplication(a),
                InternalClientActor a => forInternalClient(a),
                InternalActor _ => forInternalActor(),
                _ => throw new InvalidOperationException("Нет вычисления для актора " + actor.DisplayId)
            };
    }

    public static TResult Calc<TResult>(this IActorRef actorRef,
                                        Func<TResult> forFullAnonymous,
                                        Func<string, TResult> forAnonymousUser,
                                        Func<string, TResult> forRegisteredUser,
                                        Func<string, TResult> forApplication,
                                        Func<string, TResult> forInternalClient,
                                        Func<TResult> forInternalActor)
    {
        // Chooses by the stored Type and passes Id to the four kinds that take one. Any other Type
        // value throws InvalidOperationException carrying the GetGlobalId string.
        var result = actorRef.Type switch
            {
                ActorType.FullAnonymous => forFullAnonymous(),
                ActorType.Anonymous => forAnonymousUser(actorRef.Id),
                ActorType.User => forRegisteredUser(actorRef.Id),
                ActorType.Application => forApplication(actorRef.Id),
                ActorType.InternalClient => forInternalClient(actorRef.Id),
                ActorType.Internal => forInternalActor(),
                _ => throw new InvalidOperationException("Нет вычисления для актора " + actorRef.GetGlobalId())
            };
        return result;
    }
}

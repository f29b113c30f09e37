/*
 * Checks that the actors service turns an actor reference into the actor it names. A stored user
 * in a fresh domain comes back as a registered actor, and an anonymous reference becomes an
 * anonymous actor with a global id. A reference to an unknown user id throws. The host is built
 * once per test instance over the shared Mongo and Elastic fixtures and started in
 * InitializeAsync, so every service call in the test comes after start.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Actors;
using TelnoVik.Talk.Actors.Entities;
using TelnoVik.Talk.Actors.Services;
using TelnoVik.Talk.Common.Actors;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.GarroRia.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Services;
using Tests.TelnoVikTalk068;
using Tests.TelnoVikTalkAuditLog;
using Tests.TelnoVikTalkMongoDbExtensions;
using Xunit;

namespace Tests.TelnoVikTalkActors;

public class ActorsTests : IClassFixture<MongoServerFixture>, IClassFixture<ElasticServerFixture>, IAsyncLifetime
{
    private readonly UsersHost<ActorsModule> _host;

    public ActorsTests(MongoServerFixture mongo, ElasticServerFixture elastic)
    {
        // Three settings are given in memory, and the portal key is a fresh Guid on each run.
        var config = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
        {
            ["RegistryAppHost:Url"] = "talk.localhost",
            ["PortalSettings:PortalApiKey"] = Guid.NewGuid().ToString(),
            ["Calendar:HidingSecreteKey"] = "0123456789abcdef0123456789abcdef",
        }).Build();
        // The callback adds the settings types, read from the in-memory configuration above, to
        // the host's services.
        _host = new UsersHost<ActorsModule>(mongo, elastic, s =>
        {
            s.AddRegistryAppHostSettings(config);
            s.AddDomainCacheSettings(config);
            s.AddPortalServiceSettings(config);
            s.AddSecretSettings(config);
        });
    }

    public Task InitializeAsync() => _host.Host.StartAsync();
    public Task DisposeAsync() => _host.DisposeAsync().AsTask();

    [Fact]
    public async Task A_reference_resolves_to_the_user_or_anonymous_it_names()
    {
        var services = _host.Host.Services;
        var domain = _host.NewDomain();
        // The address includes _host.Run, which gives each test instance an address of its own.
        await services.GetRequiredService<IUserDomainsService>().Create(domain, $"team-{_host.Run}.talk.localhost");
        var user = User.Create(domain, "u-" + _host.Run, null, "Анна", "Смирнова", null, null, null, null, null);
        await services.GetRequiredService<IUsersService>().CreateUser(user);
        var actors = services.GetRequiredService<IActorsService>();

        var registered = Assert.IsType<RegisteredUserActor>(await actors.EnsureActor(new ActorRef(domain.Id, ActorType.User, user.Id)));
        Assert.Equal(user.Id, registered.Id);
        Assert.False(registered.IsAnonymous);

        var anonymous = Assert.IsType<AnonymousUserActor>(await actors.EnsureActor(new ActorRef(domain.Id, ActorType.Anonymous, "guest-1")));
        Assert.True(anonymous.IsAnonymous);
        // The global id joins domain id, actor type name and the given id with colons: domain d1
        // with guest-1 gives d1:Anonymous:guest-1.
        Assert.Equal($"{domain.Id}:Anonymous:guest-1", anonymous.GetGlobalId());

        // An id that belongs to no created user must raise NotFoundException or a derived type,
        // since ThrowsAnyAsync accepts subclasses.
        await Assert.ThrowsAnyAsync<NotFoundException>(() => actors.EnsureActor(new ActorRef(domain.Id, ActorType.User, "000000000000000000000000")));
    }
}

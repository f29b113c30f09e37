/*
 * Reuses UsersHost with UsersFeaturesModules and registers extra settings from its own
 * configuration. It stores a domain and two users. The test checks that a feature is open to every
 * user until it is granted to some, after which only those users have it.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Actors.Entities;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.GarroRia.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Platform.UserDomains.UsersFeatures;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Services;
using Tests.TelnoVikTalk068;
using Tests.TelnoVikTalkAuditLog;
using Tests.TelnoVikTalkMongoDbExtensions;
using Xunit;

namespace Tests.TelnoVikTalk077;

public class UsersFeaturesTests : IClassFixture<MongoServerFixture>, IClassFixture<ElasticServerFixture>, IAsyncLifetime
{
    private readonly UsersHost<UsersFeaturesModules> _host;

    public UsersFeaturesTests(MongoServerFixture mongo, ElasticServerFixture elastic)
    {
        // These values feed the settings registered through the host's callback. The portal API
        // key is a new random GUID for each test class.
        var config = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
        {
            ["RegistryAppHost:Url"] = "talk.localhost",
            ["PortalSettings:PortalApiKey"] = Guid.NewGuid().ToString(),
            ["Calendar:HidingSecreteKey"] = "0123456789abcdef0123456789abcdef",
        }).Build();
        _host = new UsersHost<UsersFeaturesModules>(mongo, elastic, s =>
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
    public async Task Once_a_feature_is_granted_to_someone_only_the_granted_users_have_it()
    {
        var services = _host.Host.Services;
        var domain = _host.NewDomain();
        // The domain is stored under a host name ending in talk.localhost, the value given as
        // RegistryAppHost:Url.
        await services.GetRequiredService<IUserDomainsService>().Create(domain, $"team-{_host.Run}.talk.localhost");
        var users = services.GetRequiredService<IUsersService>();
        var anna = User.Create(domain, "a-" + _host.Run, null, "Анна", "Смирнова", null, null, null, null, null);
        var boris = User.Create(domain, "b-" + _host.Run, null, "Борис", "Кузнецов", null, null, null, null, null);
        await users.CreateUsers(new[] { anna, boris });
        var features = services.GetRequiredService<IUsersFeaturesService>();
        // Before any grant, Boris has Conferencing.
        Assert.True(await features.IsFeaturesAvailable(boris, FeatureType.Conferencing));

        // The grant is made by an InternalActor for the domain and names only Anna.
        await features.AddUsersToFeature(new InternalActor(domain), FeatureType.Conferencing, new[] { anna });

        Assert.True(await features.IsFeaturesAvailable(anna, FeatureType.Conferencing));
        // Once Anna holds the grant, Boris loses the feature even though nothing about him
        // changed.
        Assert.False(await features.IsFeaturesAvailable(boris, FeatureType.Conferencing));
    }
}

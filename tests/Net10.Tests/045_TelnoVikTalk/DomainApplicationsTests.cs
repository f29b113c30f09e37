/*
 * Checks domain applications through the service from a host built with the applications module.
 * An application created in a domain is found by its token. Recreating it by key issues a new
 * token, after which the API-key lookup finds the same application only by the new token.
 */
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Platform.UserDomains.Applications;
using TelnoVik.Talk.Platform.UserDomains.Applications.Domain;
using Tests.TelnoVikTalk068;
using Tests.TelnoVikTalkAuditLog;
using Tests.TelnoVikTalkMongoDbExtensions;
using Xunit;

namespace Tests.TelnoVikTalk045;

public class DomainApplicationsTests : IClassFixture<MongoServerFixture>, IClassFixture<ElasticServerFixture>, IAsyncLifetime
{
    private readonly UsersHost<DomainApplicationsModule> _host;

    public DomainApplicationsTests(MongoServerFixture mongo, ElasticServerFixture elastic)
        => _host = new UsersHost<DomainApplicationsModule>(mongo, elastic);

    public Task InitializeAsync() => _host.Host.StartAsync();
    public Task DisposeAsync() => _host.DisposeAsync().AsTask();

    [Fact]
    public async Task An_application_is_found_by_its_key_until_the_key_is_recreated()
    {
        var apps = _host.Host.Services.GetRequiredService<IDomainApplicationService>();
        var domainId = "team-" + _host.Run;
        var app = DomainApplication.Create(domainId, "CRM", "sync", DateTime.UtcNow.AddDays(1),
            new Dictionary<ScopeType, ScopeRestrictionType>(), TargetApiType.Public, null, "admin");
        await apps.Create(domainId, app);
        // The token is kept before Recreate so that the old value can be checked as no longer
        // resolving.
        var oldToken = app.Token;
        Assert.Equal(app.Id, (await apps.FindByToken(domainId, oldToken))!.Id);

        // Recreate takes the key, not the id, and returns the application with its new token; the
        // Id stays the same, as the last assertion shows.
        var recreated = await apps.Recreate(domainId, app.Key, null, DateTime.UtcNow.AddDays(1));
        Assert.NotEqual(oldToken, recreated.Token);
        Assert.Null(await apps.FindDomainApplicationByApiKey(oldToken));
        Assert.Equal(app.Id, (await apps.FindDomainApplicationByApiKey(recreated.Token))!.Id);
    }
}

using Backyard.Hosting.Microsoft;
using Backyard.Messaging;
using Backyard.Modules;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.AuditLog.Extensions;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.DistributedCache.Abstractions;
using TelnoVik.Talk.DistributedCache.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.Users;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Enums;
using TelnoVik.Talk.Platform.Users.Models;
using TelnoVik.Talk.Platform.Users.Services;
using Tests.TelnoVikTalk025;
using Tests.TelnoVikTalkAuditLog;
using Tests.TelnoVikTalkMongoDbExtensions;
using Xunit;

namespace Tests.TelnoVikTalk068;

/// <summary>A Talk host with the users module, its caches and settings, the bus kept in memory.</summary>
public sealed class UsersHost<TModule> : IAsyncDisposable where TModule : class, IModule
{
    public IHost Host { get; }
    public string Run { get; } = Guid.NewGuid().ToString("N")[..12];

    public UsersHost(MongoServerFixture mongo, ElasticServerFixture elastic, Action<IServiceCollection> more = null)
    {
        var settings = new Dictionary<string, string>
        {
            ["MongoDb:CommonConnectionString"] = mongo.ConnectionString,
            ["AuditLogService:Host"] = elastic.Url,
            ["AuditLogService:Login"] = "talk",
            ["AuditLogService:Password"] = "secret",
            ["AuditLogService:IndexTemplate"] = "talk-audit-" + Run,
        };
        Host = new HostBuilder()
                .ConfigureAppConfiguration(c => c.AddInMemoryCollection(settings))
                .ConfigureServices((context, services) =>
                {
                    services.AddMongoDbContext(context.Configuration);
                    services.AddAuditLogSettings(context.Configuration);
                    foreach (var name in new[] { "common", "UsersServiceById", "UsersServiceByEmail", "UsersServiceByKey" })
                        services.AddKeyedMemoryCache(context.Configuration, name);
                    services.AddSingleton<ITalkInMemoryCache>(sp => sp.GetRequiredKeyedService<ITalkInMemoryCache>("common"));
                    services.AddSingleton<IMessageSender, PublishedMessages>();
                    more?.Invoke(services);
                })
                .UseBackyard<TModule>()
                .Build();
    }

    public UserDomain NewDomain() => UserDomain.Create("team-" + Run, "Team " + Run, UserDomainAuthInfo.Empty);

    public async ValueTask DisposeAsync()
    {
        await Host.StopAsync();
        Host.Dispose();
    }
}

public class UsersTests : IClassFixture<MongoServerFixture>, IClassFixture<ElasticServerFixture>, IAsyncLifetime
{
    private readonly UsersHost<UsersModule> _host;

    public UsersTests(MongoServerFixture mongo, ElasticServerFixture elastic) => _host = new UsersHost<UsersModule>(mongo, elastic);

    public Task InitializeAsync() => _host.Host.StartAsync();
    public Task DisposeAsync() => _host.DisposeAsync().AsTask();

    [Fact]
    public async Task A_created_user_is_found_by_key_and_by_email_in_any_case()
    {
        var users = _host.Host.Services.GetRequiredService<IUsersService>();
        var domain = _host.NewDomain();
        var user = User.Create(domain, "ivanov-" + _host.Run, "ivanov", "Иван", "Иванов", null, "Инженер", "Ivanov@Example.ORG", null, null);
        await users.CreateUser(user);

        var byKey = await users.GetByKey(domain.Id, "ivanov-" + _host.Run, includeRemoved: false);
        Assert.Equal("Иванов", byKey.Surname);
        Assert.Equal(byKey.Id, (await users.EnsureByEmail(domain, "IVANOV@example.org")).Id);
        Assert.Null(await users.GetByKey(domain.Id, "petrov-" + _host.Run, includeRemoved: false));
    }

    [Fact]
    public async Task Search_matches_the_start_of_a_name_whatever_its_case()
    {
        var users = _host.Host.Services.GetRequiredService<IUsersService>();
        var domain = _host.NewDomain();
        await users.CreateUser(User.Create(domain, "a-" + _host.Run, null, "Анна", "Смирнова", null, null, null, null, null));
        await users.CreateUser(User.Create(domain, "b-" + _host.Run, null, "Борис", "Кузнецов", null, null, null, null, null));

        var found = await _host.Host.Services.GetRequiredService<IUsersQueryService>().GetUsers(new SearchUsersModel
        {
            DomainId = domain.Id,
            SearchTerm = "смир",
            FilterFields = new HashSet<SearchUserFields> { SearchUserFields.Firstname, SearchUserFields.Surname },
            IgnoredUserTypes = new HashSet<UserType>(),
            Take = 10,
        });

        Assert.Equal(new[] { "a-" + _host.Run }, found.Select(u => u.Key).ToArray());
    }
}

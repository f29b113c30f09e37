/*
 * Hosts the users module against shared Mongo and Elasticsearch fixtures, with keyed memory caches
 * and an in-memory message sender. The tests cover several services: lookup by key and by email in
 * any case, lookup by a list of emails, scans with their filters, prefix search on names,
 * contacts, and a BSON round trip of an anonymous UserInfo. Each host draws a random Run string
 * and appends it to user keys, domain names and the audit index template. This way tests that
 * share the fixture servers don't see each other's data. Another test class reuses UsersHost with
 * a different module and extra registrations.
 */
using Backyard.Hosting.Microsoft;
using Backyard.Messaging;
using Backyard.Modules;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using TelnoVik.Talk.AuditLog.Extensions;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.DistributedCache.Abstractions;
using TelnoVik.Talk.DistributedCache.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.Users;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Enums;
using TelnoVik.Talk.Platform.Users.Exception;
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
    /// <summary>
    /// The "N" format gives 32 hex digits without hyphens, and the first 12 of them are kept as the
    /// run tag.
    /// </summary>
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
                    // One keyed memory cache is registered for each of the four names from
                    // configuration.
                    foreach (var name in new[] { "common", "UsersServiceById", "UsersServiceByEmail", "UsersServiceByKey" })
                        services.AddKeyedMemoryCache(context.Configuration, name);
                    // The unkeyed ITalkInMemoryCache resolves to the same instance as the "common"
                    // keyed cache.
                    services.AddSingleton<ITalkInMemoryCache>(sp => sp.GetRequiredKeyedService<ITalkInMemoryCache>("common"));
                    // Messages the module sends go to PublishedMessages, which keeps them so that
                    // tests can inspect them.
                    services.AddSingleton<IMessageSender, PublishedMessages>();
                    // The optional callback runs last. For a single-service lookup, the container
                    // returns the last registration, so anything it adds for a type already
                    // registered here takes precedence.
                    more?.Invoke(services);
                })
                .UseBackyard<TModule>()
                .Build();
    }

    /// <summary>
    /// Builds a domain object with a fresh ObjectId as its id, without storing it. Tests that need
    /// the domain in the database pass it to IUserDomainsService.Create.
    /// </summary>
    public UserDomain NewDomain() => UserDomain.Create(ObjectId.GenerateNewId().ToString(), "team-" + Run, "Team " + Run, UserDomainAuthInfo.Empty);

    public async ValueTask DisposeAsync()
    {
        // The host is stopped before it is disposed, so hosted services shut down first.
        await Host.StopAsync();
        Host.Dispose();
    }
}

public class UsersTests : IClassFixture<MongoServerFixture>, IClassFixture<ElasticServerFixture>, IAsyncLifetime
{
    private readonly UsersHost<UsersModule> _host;

    /// <summary>
    /// The constructor only builds the host. xUnit then calls InitializeAsync, which starts it.
    /// </summary>
    public UsersTests(MongoServerFixture mongo, ElasticServerFixture elastic) => _host = new UsersHost<UsersModule>(mongo, elastic);

    public Task InitializeAsync() => _host.Host.StartAsync();
    public Task DisposeAsync() => _host.DisposeAsync().AsTask();

    [Fact]
    public async Task A_created_user_is_found_by_key_and_by_email_in_any_case()
    {
        var users = _host.Host.Services.GetRequiredService<IUsersService>();
        var domain = _host.NewDomain();
        // The email is stored in mixed case, while the lookup below uses a different mix of cases.
        var user = User.Create(domain, "ivanov-" + _host.Run, "ivanov", "Иван", "Иванов", null, "Инженер", "Ivanov@Example.ORG", null, null);
        await users.CreateUser(user);

        var byKey = await users.GetByKey(domain.Id, "ivanov-" + _host.Run, includeRemoved: false);
        Assert.Equal("Иванов", byKey.Surname);
        Assert.Equal(byKey.Id, (await users.EnsureByEmail(domain, "IVANOV@example.org")).Id);
        // An unknown email makes EnsureByEmail throw UserNotFoundException carrying the domain id.
        // An unknown key makes GetByKey return null.
        Assert.Equal(domain.Id, (await Assert.ThrowsAsync<UserNotFoundException>(() => users.EnsureByEmail(domain, "petrov@example.org"))).DomainId);
        Assert.Null(await users.GetByKey(domain.Id, "petrov-" + _host.Run, includeRemoved: false));
    }

    [Fact]
    public async Task Users_are_found_by_their_emails_beside_a_user_without_one()
    {
        var users = _host.Host.Services.GetRequiredService<IUsersService>();
        var domain = _host.NewDomain();
        // The kiosk user has no email, so GetByEmails must cope with a user whose email is null.
        await users.CreateUser(User.Create(domain, "kiosk-" + _host.Run, null, "Переговорная", null, null, null, null, null, null, userType: UserType.Kiosk));
        await users.CreateUser(User.Create(domain, "anna-" + _host.Run, null, "Анна", "Смирнова", null, null, "anna@example.org", null, null));

        // One address differs from Anna's stored email only in case, and the other matches no one.
        // Only Anna is expected back.
        var found = await users.GetByEmails(domain, ["Anna@Example.org", "boris@example.org"]);

        Assert.Equal("anna-" + _host.Run, Assert.Single(found).Key);
    }

    [Fact]
    public async Task A_scan_leaves_out_disabled_users_and_guests_unless_asked_and_keeps_to_top_and_the_given_ids()
    {
        var users = _host.Host.Services.GetRequiredService<IUsersService>();
        var domain = _host.NewDomain();
        var anna = User.Create(domain, "anna-" + _host.Run, null, "Анна", "Смирнова", null, null, null, null, null);
        var boris = User.Create(domain, "boris-" + _host.Run, null, "Борис", "Кузнецов", null, null, null, null, null);
        var guest = User.Create(domain, "guest-" + _host.Run, null, "Гость", null, null, null, null, null, null, userType: UserType.Guest);
        await users.CreateUsers([anna, boris, guest]);
        // Anna, as the owner, marks Boris as disabled.
        await users.SetUserPermission(Owner.Create(anna.Id, OwnerType.User), boris.Id, disabled: true);

        // By default the scan drops the disabled Boris and the guest, which leaves only Anna. With
        // both flags set all 3 come back, and top: 1 cuts the result to one.
        Assert.Equal([anna.Id], (await users.Scan(domain)).Select(u => u.Id));
        Assert.Equal(3, (await users.Scan(domain, includeDisabled: true, includeGuests: true)).Length);
        Assert.Single(await users.Scan(domain, top: 1, includeDisabled: true, includeGuests: true));
        // userIds narrows the scan to Boris and the guest. Guests are still excluded here, so only
        // Boris remains.
        Assert.Equal([boris.Id], (await users.Scan(domain, includeDisabled: true, userIds: [boris.Id, guest.Id])).Select(u => u.Id));
    }

    [Fact]
    public async Task Search_matches_the_start_of_a_name_whatever_its_case()
    {
        var users = _host.Host.Services.GetRequiredService<IUsersService>();
        var domain = _host.NewDomain();
        await users.CreateUser(User.Create(domain, "a-" + _host.Run, null, "Анна", "Смирнова", null, null, null, null, null));
        await users.CreateUser(User.Create(domain, "b-" + _host.Run, null, "Борис", "Кузнецов", null, null, null, null, null));

        // The lower-case term "смир" matches the start of the surname "Смирнова". An empty
        // IgnoredUserTypes excludes no user type.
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

    [Fact]
    public async Task A_phone_contact_is_added_beside_the_contacts_kept()
    {
        var users = _host.Host.Services.GetRequiredService<IUsersService>();
        var contacts = _host.Host.Services.GetRequiredService<IUserContactsService>();
        var domain = _host.NewDomain();
        var anna = User.Create(domain, "anna-" + _host.Run, null, "Анна", "Смирнова", null, null, null, null, null);
        var boris = User.Create(domain, "boris-" + _host.Run, null, "Борис", "Кузнецов", null, null, null, null, null);
        await users.CreateUsers([anna, boris]);

        // The first contact points to a user by id. The second has no user id, only a phone
        // number.
        await contacts.AddContact(anna, "Борис", boris.Id, null, null);
        await contacts.AddContact(anna, "Такси", null, "+79990000000", null);

        // Both contacts come back, in the order they were added.
        Assert.Equal(["Борис", "Такси"], (await contacts.EnsureContactsByUserId(anna.Id)).Select(c => c.Title));
    }

    [Fact]
    public void A_guest_with_an_empty_user_id_is_written_and_read_back_as_a_guest()
    {
        var guest = new UserInfo { UserId = "", AnonymousName = "Гость", AnonymousId = "guest-" + _host.Run };

        // The round trip goes through ToBsonDocument and BsonSerializer alone, without the
        // database.
        var read = BsonSerializer.Deserialize<UserInfo>(guest.ToBsonDocument());

        Assert.True(read.IsAnonymous);
        // After reading back, the participant id equals the AnonymousId that was written.
        Assert.Equal(("Гость", "guest-" + _host.Run), (read.AnonymousName, read.ParticipantId));
    }
}

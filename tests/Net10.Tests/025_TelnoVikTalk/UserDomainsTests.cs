/*
 * Runs the user domains service inside a full host over Mongo and Elastic, with outgoing messages
 * captured in memory. It checks domain creation, lookup by address and id, updates, address
 * conflicts, cached address reads and paged search. Each test instance takes a run value that goes
 * into domain names, addresses and the audit index, so data from other runs on the shared database
 * does not match. Two further classes need no host. One checks the presentations size enricher
 * when the webinar presentations section is missing. The other checks that changing a copy of
 * transcribing settings leaves its source unchanged, for both settings types.
 */
using Backyard.Hosting.Microsoft;
using Backyard.Messaging;
using Backyard.Modules;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using MongoDB.Bson;
using TelnoVik.Talk.AuditLog;
using TelnoVik.Talk.AuditLog.Extensions;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.DistributedCache.Abstractions;
using TelnoVik.Talk.DistributedCache.Extensions;
using TelnoVik.Talk.GarroRia.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Platform.UserDomains;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Platform.UserDomains.Services.DomainEnrichers;
using Tests.TelnoVikTalkAuditLog;
using Tests.TelnoVikTalkMongoDbExtensions;
using Xunit;

namespace Tests.TelnoVikTalk025;

/// <summary>What a Talk service host loads next to the user domains module: audit log and common services.</summary>
[DependsOn(typeof(UserDomainsModule), typeof(AuditLogModule), typeof(CommonModule))]
public class UserDomainsHostModule : Module
{
    /// <summary>
    /// Left empty: the listed modules and the ConfigureServices callback provide the services.
    /// </summary>
    public override void ConfigureDependencies(IServiceCollection dependencies)
    {
    }
}

/// <summary>The message bus is a host of its own (RabbitMQ); the tests keep what is published.</summary>
public class PublishedMessages : IMessageSender
{
    /// <summary>
    /// Commands and events go into this one list in call order; nothing leaves the process.
    /// </summary>
    public List<object> Events { get; } = new();

    public Task SendCommandAsync<TCommand>(TCommand command, string serviceName, CancellationToken token = default) where TCommand : class, new()
    {
        Events.Add(command);
        return Task.CompletedTask;
    }

    public Task PublishEventAsync<TEvent>(TEvent evt, CancellationToken token = default) where TEvent : class, new()
    {
        Events.Add(evt);
        return Task.CompletedTask;
    }
}

public class UserDomainsTests : IClassFixture<MongoServerFixture>, IClassFixture<ElasticServerFixture>, IAsyncLifetime
{
    private const string RegistryUrl = "talk.localhost";
    private readonly IHost _host;
    private readonly IUserDomainsService _service;
    /// <summary>
    /// Twelve hex characters of a fresh Guid keep this instance's names, addresses and audit index
    /// apart from other runs.
    /// </summary>
    private readonly string _run = Guid.NewGuid().ToString("N")[..12];

    public UserDomainsTests(MongoServerFixture mongo, ElasticServerFixture elastic)
    {
        var settings = new Dictionary<string, string>
        {
            ["MongoDb:CommonConnectionString"] = mongo.ConnectionString,
            ["RegistryAppHost:Url"] = RegistryUrl,
            ["AuditLogService:Host"] = elastic.Url,
            ["AuditLogService:Login"] = "talk",
            ["AuditLogService:Password"] = "secret",
            ["AuditLogService:IndexTemplate"] = "talk-audit-" + _run,
            ["PortalSettings:PortalApiKey"] = Guid.NewGuid().ToString(),
            ["Calendar:HidingSecreteKey"] = "0123456789abcdef0123456789abcdef",
        };
        _host = new HostBuilder()
                .ConfigureAppConfiguration(c => c.AddInMemoryCollection(settings))
                .ConfigureServices((context, services) =>
                {
                    services.AddMongoDbContext(context.Configuration);
                    services.AddRegistryAppHostSettings(context.Configuration);
                    services.AddDomainCacheSettings(context.Configuration);
                    services.AddPortalServiceSettings(context.Configuration);
                    services.AddSecretSettings(context.Configuration);
                    services.AddAuditLogSettings(context.Configuration);
                    // A keyed memory cache named common is registered, and the next line also
                    // exposes it as the unkeyed ITalkInMemoryCache.
                    services.AddKeyedMemoryCache(context.Configuration, "common");
                    services.AddSingleton<ITalkInMemoryCache>(sp => sp.GetRequiredKeyedService<ITalkInMemoryCache>("common"));
                    // Registering PublishedMessages as IMessageSender keeps every command and
                    // event in memory.
                    services.AddSingleton<IMessageSender, PublishedMessages>();
                })
                .UseBackyard<UserDomainsHostModule>()
                .Build();
        // The service is resolved before the host starts; InitializeAsync starts the host before
        // any test body runs.
        _service = _host.Services.GetRequiredService<IUserDomainsService>();
    }

    public Task InitializeAsync() => _host.StartAsync();

    public async Task DisposeAsync()
    {
        await _host.StopAsync();
        _host.Dispose();
    }

    /// <summary>
    /// Each call builds a new domain object, but within one test instance the name and title
    /// repeat, since both come from _run.
    /// </summary>
    private UserDomain NewDomain() => UserDomain.Create("team-" + _run, "Team " + _run, UserDomainAuthInfo.Empty);

    [Fact]
    public async Task A_created_domain_is_found_by_its_address_and_keeps_updated_settings()
    {
        var domain = NewDomain();
        var url = $"team-{_run}.talk.localhost";
        await _service.Create(domain, url);

        // Lookup by the exact address given to Create returns the same domain id and title.
        var found = await _service.EnsureDomainByUrl(url, enrich: false);
        Assert.Equal(domain.Id, found.Id);
        Assert.Equal("Team " + _run, found.Title);

        await _service.Update(found, "Renamed " + _run, editableUserProfile: true, accessByEmail: true);

        var updated = await _service.EnsureDomainById(domain.Id, enrich: false);
        Assert.Equal("Renamed " + _run, updated.Title);
        Assert.True(updated.EditableUserProfile);
        // The public address of the domain is the one given in Create, even after the update.
        Assert.Equal(url, (await _service.EnsurePublicDomainAddress(domain.Id)).Url);
    }

    [Fact]
    public async Task A_domain_cannot_take_the_registry_address_or_an_address_already_taken()
    {
        // The registry address is refused even in upper case, so the comparison ignores case.
        await Assert.ThrowsAsync<ArgumentException>(() => _service.Create(NewDomain(), RegistryUrl.ToUpperInvariant()));

        var url = $"taken-{_run}.talk.localhost";
        await _service.Create(NewDomain(), url);
        var second = UserDomain.Create("other-" + _run, "Other", UserDomainAuthInfo.Empty);
        // A domain asking for a taken address gets ArgumentException at Create, while the same
        // clash through AddOrUpdatePrimaryAddress raises EntityAlreadyExistsException.
        await Assert.ThrowsAsync<ArgumentException>(() => _service.Create(second, url));
        await _service.Create(second, $"other-{_run}.talk.localhost");
        await Assert.ThrowsAsync<EntityAlreadyExistsException>(() => _service.AddOrUpdatePrimaryAddress(second, url, setExpirationDate: false));
        // An address that no domain holds yields null when defaultIfEmpty is false.
        Assert.Null(await _service.FindDomainId(url.Replace("taken", "free"), defaultIfEmpty: false));
    }

    [Fact]
    public async Task A_domain_address_read_alone_and_in_a_batch_through_the_cache_is_its_primary_address()
    {
        var domain = NewDomain();
        var url = $"cached-{_run}.talk.localhost";
        await _service.Create(domain, url);

        // The address is read three ways: alone through the cache, in a batch keyed by domain id,
        // then alone through the cache again after the batch. Each read must give the primary
        // address.
        Assert.Equal(url, (await _service.EnsurePublicDomainAddress(domain.Id, useCache: true)).Url);
        Assert.Equal(url, (await _service.GetPublicDomainAddresses([domain.Id]))[domain.Id].Url);
        Assert.Equal(url, (await _service.EnsurePublicDomainAddress(domain.Id, useCache: true)).Url);
    }

    [Fact]
    public async Task Domain_search_pages_follow_the_order_of_ids()
    {
        var ids = Enumerable.Range(0, 3).Select(_ => ObjectId.GenerateNewId().ToString()).ToArray();
        // Domains are created from the last id to the first, so creation order is the reverse of
        // id order.
        for (var i = ids.Length - 1; i >= 0; i--)
            await _service.Create(UserDomain.Create(ids[i], $"page-{_run}-{i}", "Page " + _run, UserDomainAuthInfo.Empty),
                                  $"page-{_run}-{i}.talk.localhost");

        // Skip 1 and Take 2 over three matches leave ids[1] and ids[2] only if the result follows
        // id order rather than creation order.
        var page = await _service.SearchDomains(new AdminDomainSearchParams($"page-{_run}", null, false, false, Skip: 1, Take: 2));
        Assert.Equal(ids[1..], page.Select(d => d.Id));
    }
}

// Needs no host: the enricher works on the features alone.
public class PresentationsStorageSizeTests
{
    [Fact]
    public void The_presentations_total_is_written_when_a_webinar_has_no_presentations_section()
    {
        var features = new DomainFeatures();
        // A null presentations section under the webinar is the case under test.
        features.Stream.Webinar!.Presentations = null!;

        PresentationsStorageSizeDomainEnricher.UpdateTotalPresentationsSize(features);

        // With nothing to add up, the total is still written, as 0.
        Assert.Equal(0, features.Presentations.TotalStorageSizeMb);
    }
}

public class TranscribingFeatureSettingsTests
{
    [Fact]
    public void Changing_the_summarization_of_a_system_copy_leaves_the_source_as_it_was()
    {
        var source = global::TelnoVik.Talk.UserDomains.Domain.TranscribingFeatureSettings.Create(available: true, enabled: true);
        var copy = global::TelnoVik.Talk.UserDomains.Domain.TranscribingFeatureSettings.CreateDefault();

        // SystemModify copies from the source into a default copy, then Modify turns summarization
        // off on the copy. The source keeping Enabled true shows the two do not share their
        // summarization state.
        copy.SystemModify(source);
        copy.Modify(enabled: true, summarization: false);

        Assert.True(source.Summarization.Enabled);
        Assert.False(copy.Summarization.Enabled);

        // The same check for the unqualified type from the imported namespaces, whose Modify takes
        // shortSummary and protocol and whose Summarization is nullable.
        var platformSource = TranscribingFeatureSettings.Create(available: true, enabled: true);
        var platformCopy = TranscribingFeatureSettings.CreateDefault();
        platformCopy.SystemModify(platformSource);
        platformCopy.Modify(enabled: true, shortSummary: false, protocol: true);

        Assert.True(platformSource.Summarization!.Enabled);
        Assert.False(platformCopy.Summarization!.Enabled);
    }
}

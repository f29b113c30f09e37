/*
 * Writes audit events through a host with the audit-log module and reads them back from the search
 * server that ElasticServerFixture provides. The events are written inside an AuditContextScope
 * that supplies the domain, actor and IP. WaitForEvents then polls the reader until the expected
 * count appears or the attempts run out. Further reads check the time-range filter and paging.
 */
using Backyard.Hosting.Microsoft;
using ElasticServer;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging.Abstractions;
using TelnoVik.Talk.AuditLog;
using TelnoVik.Talk.AuditLog.Context;
using TelnoVik.Talk.AuditLog.Entities;
using TelnoVik.Talk.AuditLog.Extensions;
using TelnoVik.Talk.AuditLog.Services;
using Xunit;

namespace Tests.TelnoVikTalkAuditLog;

/// <summary>The Elasticsearch replacement (stubs/ElasticServer): the one .ci/run starts (AuditLogService__Host), else one started here.</summary>
public sealed class ElasticServerFixture : IAsyncLifetime
{
    private ElasticHttpServer _server;

    public string Url { get; private set; }

    public async Task InitializeAsync()
    {
        // The environment variable AuditLogService__Host maps to this colon key. When it is set,
        // no server is started and _server stays null, which DisposeAsync checks.
        Url = new ConfigurationBuilder().AddEnvironmentVariables().Build()["AuditLogService:Host"];
        if (!string.IsNullOrEmpty(Url))
            return;
        _server = new ElasticHttpServer();
        await _server.StartAsync();
        Url = _server.Url;
    }

    public async Task DisposeAsync()
    {
        if (_server != null)
            await _server.DisposeAsync();
    }
}

public class AuditLogTests : IClassFixture<ElasticServerFixture>
{
    private readonly ElasticServerFixture _elastic;

    public AuditLogTests(ElasticServerFixture elastic) => _elastic = elastic;

    [Fact]
    public async Task Written_audit_events_are_read_back_by_domain_and_time_range()
    {
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string>
            {
                ["AuditLogService:Host"] = _elastic.Url,
                ["AuditLogService:Login"] = "talk",
                ["AuditLogService:Password"] = "secret",
                ["AuditLogService:IndexTemplate"] = "talk-audit-" + Guid.NewGuid().ToString("N"),
            })
            .Build();
        using var host = new HostBuilder()
            .ConfigureServices(services => services.AddAuditLogSettings(configuration))
            .UseBackyard<AuditLogModule>()
            .Build();
        await host.StartAsync();
        var writer = host.Services.GetRequiredService<IAuditLogWriter>();
        var reader = host.Services.GetRequiredService<IAuditLogReader>();

        var domainId = Guid.NewGuid().ToString();
        var otherDomainId = Guid.NewGuid().ToString();
        var before = DateTime.UtcNow;
        // Events written in this scope take their domain, actor and IP from it. The third write
        // passes its own domain id instead.
        using (AuditContextScope.Create(new AuditData { DomainId = domainId, ActorId = "user-1", ActorType = "User", ClientIp = "127.0.0.1", Email = "u@example.com" }))
        {
            writer.WriteSuccessEvent(new WriteEventParams(AuditLogEventType.AddRole), NullLogger.Instance);
            writer.WriteFailedEvent(AuditLogEventType.RemoveRole, "Forbidden", NullLogger.Instance);
            writer.WriteSuccessEvent(new WriteEventParams(AuditLogEventType.AddRole, otherDomainId), NullLogger.Instance);
            // Room connections are never audited.
            writer.WriteEvent(new AuditLogEvent { EventType = "UserConnectedToRoom", DomainId = domainId, Timestamp = DateTime.UtcNow });
        }

        // Of the four writes only two may count for domainId: the other-domain event and the room
        // connection must not appear.
        var found = await WaitForEvents(reader, domainId, before, 2);
        await host.StopAsync();

        Assert.Equal(2, found.TotalCount);
        var events = found.Events.ToList();
        Assert.Equal(["AddRole", "RemoveRole"], events.Select(e => e.EventType));
        Assert.All(events, e => Assert.Equal(domainId, e.DomainId));
        Assert.Equal("user-1", events[0].ActorId);
        Assert.Equal("127.0.0.1", events[0].ActorIp);
        Assert.Equal("True", events[0].Data["IsOperationSuccess"].ToString());
        Assert.Equal("Forbidden", events[1].Data["ErrorMessage"].ToString());
        // A window that starts now holds none of the events, so GetEvents filters by timestamp.
        Assert.Equal(0, (await reader.GetEvents(domainId, DateTime.UtcNow, DateTime.UtcNow.AddMinutes(1), 0, 10)).TotalCount);
        // The fourth argument skips results: skipping 1 of the 2 events leaves a single one.
        Assert.Single((await reader.GetEvents(domainId, before, DateTime.UtcNow, 1, 10)).Events);
    }

    private static async Task<AuditLogResponse> WaitForEvents(IAuditLogReader reader, string domainId, DateTime from, int count)
    {
        // The writer sends its buffer every 500 ms.
        for (var attempt = 0;; attempt++)
        {
            // The upper bound is a second ahead so that events stamped just now fall inside. After
            // 50 retries of 100 ms, about five seconds, the last response is returned as is and
            // the asserts report any shortfall.
            var response = await reader.GetEvents(domainId, from, DateTime.UtcNow.AddSeconds(1), 0, 10);
            if (response.TotalCount >= count || attempt == 50)
                return response;
            await Task.Delay(100);
        }
    }
}

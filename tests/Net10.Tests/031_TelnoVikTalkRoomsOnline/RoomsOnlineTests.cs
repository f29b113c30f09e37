/*
 * Runs the rooms-online module in a host built by RoomsHost, next to the audit log and common
 * modules, with published messages collected in _published. The tests check the room activity
 * service: joining and leaving rooms, listing members, session start and end events, and the cache
 * of anonymous members. Each test instance has its own twelve-character run id, which makes the
 * domain id unique. Joined sessions do not reach storage at once, so the tests poll through
 * MembersOnceStored before asserting on members.
 */
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.AuditLog;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Rooms.Online;
using TelnoVik.Talk.Rooms.Online.Events;
using TelnoVik.Talk.Rooms.Online.Extensions;
using Tests.TelnoVikTalk025;
using Tests.TelnoVikTalkAuditLog;
using Tests.TelnoVikTalkMongoDbExtensions;
using Tests.TelnoVikTalkRooms;
using Xunit;

namespace Tests.TelnoVikTalkRoomsOnline;

/// <summary>What a Talk service host loads next to the rooms-online module: the audit log and the common services.</summary>
[DependsOn(typeof(RoomsOnlineModule), typeof(AuditLogModule), typeof(CommonModule))]
public class RoomsOnlineHostModule : Module
{
    /// <summary>
    /// Empty override: the module adds no registrations of its own beyond what its dependencies
    /// bring.
    /// </summary>
    public override void ConfigureDependencies(IServiceCollection dependencies)
    {
    }
}

public class RoomsOnlineTests : IClassFixture<MongoServerFixture>, IClassFixture<ElasticServerFixture>, IAsyncLifetime
{
    private readonly IHost _host;
    private readonly PublishedMessages _published = new();
    /// <summary>
    /// A "N" formatted Guid is 32 hex characters; the range keeps the first twelve.
    /// </summary>
    private readonly string _run = Guid.NewGuid().ToString("N")[..12];

    public RoomsOnlineTests(MongoServerFixture mongo, ElasticServerFixture elastic)
    {
        _host = RoomsHost.Build<RoomsOnlineHostModule>(mongo, elastic, _run, _published, (configuration, services) => services.AddRoomOnlineSettings(configuration));
    }

    private IRoomActivityService Activity => _host.Services.GetRequiredService<IRoomActivityService>();

    public Task InitializeAsync() => _host.StartAsync();

    /// <summary>
    /// The host is stopped before it is disposed, so its hosted services get their stop call first.
    /// </summary>
    public async Task DisposeAsync()
    {
        await _host.StopAsync();
        _host.Dispose();
    }

    [Fact]
    public async Task A_rooms_online_members_are_tracked_from_join_to_leave()
    {
        var domainId = "domain-" + _run;
        var anna = UserInfo.CreateAnonymous("Anna", "anon-anna");
        // User ids are stored as object ids.
        var borisId = MongoDB.Bson.ObjectId.GenerateNewId().ToString();
        var boris = UserInfo.Create(borisId, "Petrov", "Boris", "key-boris", "boris");

        await Activity.JoinToRoom(domainId, "daily", anna, "session-anna");
        await Activity.JoinToRoom(domainId, "daily", boris, "session-boris");
        var members = await MembersOnceStored(domainId, "daily", 2);

        // Anonymous members are compared by anonymous name and registered ones by first name;
        // sorting makes the check independent of join order.
        Assert.Equal(["Anna", "Boris"], members.Select(m => m.User.IsAnonymous ? m.User.AnonymousName : m.User.FirstName).Order());
        Assert.True(await Activity.IsUserInRoom(domainId, "daily", boris));

        await Activity.LeaveFromRoom(domainId, "daily", anna, "session-anna");

        Assert.Equal(borisId, Assert.Single(await Activity.GetRoomMembers(domainId, "daily")).User.UserId);
        Assert.False(await Activity.IsUserInRoom(domainId, "daily", anna));
        // Two joins are expected to publish two session-started events for this domain, and the
        // one leave to publish a single session-end event carrying the left session's id.
        Assert.Equal(2, _published.Events.OfType<RoomSessionStartedEvent>().Count(e => e.DomainId == domainId));
        Assert.Equal("session-anna", Assert.Single(_published.Events.OfType<RoomSessionEndEvent>()).SessionId);
    }

    [Fact]
    public async Task An_anonymous_member_read_by_key_is_kept_in_the_cache_until_its_key_is_invalidated()
    {
        var domainId = "domain-" + _run;
        await Activity.JoinToRoom(domainId, "daily", UserInfo.CreateAnonymous("Anna", "anon-anna"), "session-anna");
        // The key is taken from a stored member, so the first read by key finds the record and
        // fills the cache.
        var key = (await MembersOnceStored(domainId, "daily", 1))[0].ToRoomOnlineMemberKey();
        Assert.Equal("Anna", Assert.Single(await Activity.GetRoomAnonymousMembers([key])).User.AnonymousName);

        await Activity.UpdateAnonymousMemberName(domainId, "daily", UserInfo.CreateAnonymous("Anna K.", "anon-anna"));
        // After the rename, reading by the same key still returns the old name, which shows the
        // value comes from the cache rather than from storage.
        Assert.Equal("Anna", Assert.Single(await Activity.GetRoomAnonymousMembers([key])).User.AnonymousName);

        // Dropping the cached entry for this key makes the next read fetch the renamed member.
        Activity.InvalidateCache(key);
        Assert.Equal("Anna K.", Assert.Single(await Activity.GetRoomAnonymousMembers([key])).User.AnonymousName);
    }

    /// <summary>New sessions reach storage on the service's five-second push timer.</summary>
    private async Task<RoomOnlineMember[]> MembersOnceStored(string domainId, string roomName, int count)
    {
        // Polls every 250 ms for up to 60 seconds; on timeout it returns the last read, so the
        // caller's assertion fails rather than hanging.
        var deadline = DateTime.UtcNow.AddSeconds(60);
        var members = await Activity.GetRoomMembers(domainId, roomName);
        while (members.Length < count && DateTime.UtcNow < deadline)
        {
            await Task.Delay(250);
            members = await Activity.GetRoomMembers(domainId, roomName);
        }
        return members;
    }
}

/*
 * Keeps track of which users are present in which rooms, stored as RoomOnlineMember documents in a
 * MongoDB-backed repository, and answers presence questions by domain and room name. A session
 * hall is stored as its own room named main room plus '@' plus hall id, so lookups build that
 * combined name, and the main-room count leaves out users who also sit in a hall. Most reads go
 * through WrapDbOperation, which logs any exception and returns an empty or zero fallback.
 * AddOrUpdate, GetUsersActiveRooms, FindMembers and the write paths call the repository directly,
 * so their failures reach the caller. Session refreshes group incoming requests per member, load
 * the matching documents in chunks, change them in memory and write them back in chunks.
 */
using Backyard.Data.Extensions;

using Microsoft.Extensions.Logging;

using MongoDB.Bson;
using MongoDB.Driver;

using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Rooms.Online.Entities;
using TelnoVik.Talk.Rooms.Online.Extensions;

using System.Text;

namespace TelnoVik.Talk.Rooms.Online;

/// <summary>
/// Holds no state of its own besides the repository and logger, so every answer comes straight from
/// the stored documents.
/// </summary>
internal class RoomOnlineMembersService : IRoomOnlineMembersService
{
    public RoomOnlineMembersService(IExtendedRepository<RoomOnlineMember> members,
                                    ILogger<RoomOnlineMembersService> logger)
    {
        _members = members;
        _logger  = logger;
    }

    /// <summary>
    /// An empty or null Id means the document has never been stored, so it is inserted; any other
    /// Id updates the existing document.
    /// </summary>
    public async Task AddOrUpdate(RoomOnlineMember member)
    {
        if (string.IsNullOrEmpty(member.Id))
            await _members.AddAsync(member);
        else
            await _members.UpdateAsync(member);
    }

    public async Task<RoomOnlineMember[]> GetActiveMembers(string    domainId,
                                                           string    roomName,
                                                           string? sessionHallId = null)
    {
        // Builds the combined name from the room and hall: "lobby" with hall "h1" becomes
        // "lobby@h1", and a null or empty hall leaves "lobby".
        return await GetActiveMembers(domainId, [GetFullRoomName(roomName, sessionHallId)]);
    }

    public async Task<RoomOnlineMember[]> GetActiveMembers(string   domainId,
                                                           string[] roomNames)
    {
        // Room names are matched exactly, so hall rooms are returned only when their full
        // "room@hall" name is in the list; a database error yields an empty array.
        return await WrapDbOperation(async () => await _members.GetAll().OnlyActive().Where(m => m.DomainId == domainId && roomNames.Contains(m.RoomName)).ToArrayAsync(), []);
    }

    public async Task<RoomOnlineMember[]> FindMemberByAnonymousId(string      domainId,
                                                                  string      roomName,
                                                                  string[] anonymousIds)
    {
        // No activity filter is applied here, so expired members are returned as well, and the
        // room name is compared as given with no hall suffix.
        return await WrapDbOperation(async () => await _members.GetAll()
                                                               .Where(m => m.DomainId == domainId
                                                                           && m.RoomName == roomName
                                                                           && anonymousIds.Contains(m.User.AnonymousId))
                                                               .ToArrayAsync(), []);
    }

    public async Task<string[]> FindRoomsByAnonymousId(string domainId, string anonymousId)
    {
        // Returns one room name per stored record, active or not, so a room can appear twice if
        // the identity has two records there.
        return await WrapDbOperation(async () => await _members.GetAll().Where(m => m.DomainId == domainId && m.User.AnonymousId == anonymousId).Select(m => m.RoomName).ToArrayAsync(), []);
    }

    public Task<int> GetActiveMembersCount(string domainId, string roomName, string? sessionHallId = null)
    {
        // The cutoff is computed once before the query: a member counts only if its ActivityDate
        // is at or after now minus ExpirationPeriod.
        var fromActivity = DateTime.UtcNow.Add(-RoomOnlineMemberSession.ExpirationPeriod);
        var fullRoomName = GetFullRoomName(roomName, sessionHallId);
        // Returns 0 on failure, which callers cannot tell apart from an empty room.
        return WrapDbOperation(async () => await _members.GetAll().CountAsync(c => c.DomainId == domainId && c.RoomName == fullRoomName && c.ActivityDate >= fromActivity), 0);
    }

    private static string GetFullRoomName(string roomName, string? sessionHallId)
    {
        // Uses '@' as the separator. Any room name that itself contains '@' would be treated as a
        // hall room by the main-room count and FilterRealMembers.
        var fullRoomName = new StringBuilder(roomName);
        if (!string.IsNullOrEmpty(sessionHallId))
        {
            fullRoomName.Append(SessionHallDelimiter);
            fullRoomName.Append(sessionHallId);
        }

        return fullRoomName.ToString();
    }

    public async Task<int> GetMainRoomActiveMembersCount(string domainId, string roomName)
    {
        // The prefix includes the delimiter, so "room" matches "room@h1" but not "room2@h1".
        var sessionHallPrefix = roomName + SessionHallDelimiter;
        var members = await WrapDbOperation(async () => await _members.GetAll().Where(c => c.DomainId == domainId
                                                                                           && (c.RoomName == roomName || c.RoomName.StartsWith(sessionHallPrefix)))
                                                                      .OnlyActive()
                                                                      .ToArrayAsync(),
                                            []);

        // Hall members and main-room members are split by whether their stored room name contains
        // '@'.
        var sessionHallsMembersIds = members.Where(x => x.RoomName.Contains(SessionHallDelimiter))
                                            .Select(GetUserOrAnonymousId).ToArray();
        var mainRoomMembers = members.Where(x => !x.RoomName.Contains(SessionHallDelimiter))
                                     .Select(GetUserOrAnonymousId).ToArray();

        // If any hall members exist, main-room identities also present in a hall are removed and
        // duplicates collapse through Except. Example: main A, B, C and hall B gives 2. With no
        // hall members, every loaded record is counted without deduplication.
        return sessionHallsMembersIds.Any()
                   ? mainRoomMembers.Except(sessionHallsMembersIds).Count()
                   : members.Length;
    }

    public async Task<UserRoomsInfo[]> GetUsersActiveRooms(IEnumerable<User> users)
    {
        // Runs one server-side aggregation: an Or of UserId equalities, one per user, combined
        // with the activity cutoff, and projects only domain, room and user id.
        var result = await _members.Aggregate().Match(Builders<RoomOnlineMember>.Filter.And(Builders<RoomOnlineMember>.Filter.Or(users.Select(user => Builders<RoomOnlineMember>.Filter.Eq(x => x.User.UserId, user.Id)).ToArray()), Builders<RoomOnlineMember>.Filter.Gte(x => x.ActivityDate, DateTime.UtcNow.Add(-RoomOnlineMemberSession.ExpirationPeriod)))).Project(x => new
        {
            x.DomainId,
            x.RoomName,
            x.User.UserId,
        }).ToListAsync();
        // Produces one entry per user with active records, with distinct room names across all
        // domains. Users with no active record are absent from the result.
        return result.GroupBy(x => x.UserId).Select(g => new UserRoomsInfo
        {
            UserId = g.Key,
            RoomNames = g.Select(x => x.RoomName).Distinct().ToArray(),
        }).ToArray();
    }

    public Task<RoomOnlineMember?> FindMemberByAnonymousId(string domainId, string roomName, string anonymousId)
    {
        // Returns the first match regardless of activity, or null when none is found or the query
        // fails.
        return WrapDbOperation<RoomOnlineMember?>(async () => await _members.GetAll().FirstOrDefaultAsync(m => m.DomainId == domainId && m.RoomName == roomName && m.User.AnonymousId == anonymousId), null);
    }

    public Task<RoomOnlineMember?> FindActiveMemberByAnonymousId(string domainId, string roomName, string anonymousId)
    {
        // Same lookup as above, but records older than now minus ExpirationPeriod are skipped.
        var expirationTime = DateTime.UtcNow.Add(-RoomOnlineMemberSession.ExpirationPeriod);
        return WrapDbOperation<RoomOnlineMember?>(async () => await _members.GetAll().FirstOrDefaultAsync(m => m.DomainId == domainId && m.RoomName == roomName && m.User.AnonymousId == anonymousId && m.ActivityDate >= expirationTime), null);
    }

    public Task<RoomOnlineMember?> FindMemberByUserId(string domainId, string roomName, string userId)
    {
        // Looks up by registered user id and ignores activity. Null means either not found or a
        // failed query.
        return WrapDbOperation<RoomOnlineMember?>(async () => await _members.GetAll().FirstOrDefaultAsync(m => m.DomainId == domainId && m.RoomName == roomName && m.User.UserId == userId), null);
    }

    public Task<RoomOnlineMember?> FindActiveMemberByUserId(string domainId, string roomName, string userId)
    {
        // Same as FindMemberByUserId, but expired records are skipped.
        var expirationTime = DateTime.UtcNow.Add(-RoomOnlineMemberSession.ExpirationPeriod);
        return WrapDbOperation<RoomOnlineMember?>(async () => await _members.GetAll().FirstOrDefaultAsync(m => m.DomainId == domainId && m.RoomName == roomName && m.User.UserId == userId && m.ActivityDate >= expirationTime), null);
    }

    /// <summary>
    /// Only refreshes members that already exist. Requests with no matching stored record are
    /// dropped, and nothing is created.
    /// </summary>
    public async Task ProlongateSessions(ICollection<UpdateSessionRequest> activeChatSessions)
    {
        // Anonymous users are keyed by AnonymousId and registered users by UserId, matching
        // memberIdentifier below.
        var userToSessionMap = activeChatSessions.GroupBy(x => x.UserInfo.IsAnonymous ? x.UserInfo.AnonymousId : x.UserInfo.UserId)
                                                 .ToDictionary(x => x.Key, x => x.Select(session => session));

        var chatMembers = await FindMembers(activeChatSessions.ToList());
        if (chatMembers.Any())
        {
            foreach (var member in chatMembers)
            {
                var memberIdentifier = member.User.IsAnonymous ? member.User.AnonymousId : member.User.UserId;
                if (!userToSessionMap.TryGetValue(memberIdentifier, out var sessions))
                    continue;

                // One identity can have sessions in several rooms, so only the requests for this
                // member's own domain and room are applied to it.
                foreach (var session in sessions.Where(session => session.DomainId == member.DomainId && session.RoomName == member.RoomName))
                    member.UpdateSessionActivity(session.SessionId);
            }

            // Writes back every loaded member, including ones whose identity had no request for
            // their room.
            await _members.UpdateAll(chatMembers);
        }
    }

    /// <summary>
    /// Unlike ProlongateSessions, this creates members that are missing. The first request in each
    /// group supplies the user info, IsStream, IsRecorder and Popup for the whole group.
    /// </summary>
    public async Task AddOrUpdateUserSessions(UpdateSessionRequest[] activeChatSessions)
    {
        if (!activeChatSessions.Any())
            return;

        // The key combines identity kind, id, room and domain, so all requests for one member in
        // one room collapse into a single entry carrying every session id.
        var userToSessionMap = activeChatSessions.GroupBy(x => GetMemberKey(x.UserInfo, x.RoomName, x.DomainId))
                                                 .ToDictionary(x => x.Key,
                                                               x => (Sessions : x.Select(session => session.SessionId).ToArray(),
                                                                        x.First().UserInfo,
                                                                        x.First().DomainId,
                                                                        x.First().RoomName,
                                                                        x.First().IsStream,
                                                                        Item : x.First()));

        // One representative request per key is enough because FindMembers matches only domain,
        // room and identity. If several documents share a key, the one with the latest
        // ActivityDate is kept.
        var chatMembers = (await FindMembers(userToSessionMap.Values.Select(x => x.Item).ToList()))
            .GroupBy(GetMemberKey)
            .ToDictionary(x => x.Key, x => x.OrderByDescending(g => g.ActivityDate).First());

        var result = new List<RoomOnlineMember>();
        foreach (var (key, value) in userToSessionMap)
        {
            if (chatMembers.TryGetValue(key, out var member))
            {
                foreach (var session in value.Sessions)
                {
                    member.UpdateSessionActivity(session, null, value.Item.IsRecorder, value.Item.Popup);
                    // Once the name is set, the comparison is false for the remaining sessions, so
                    // a renamed member is added to result only once.
                    if (value.Item.UserInfo.IsAnonymous && IsAnonymousNameChanged(value.UserInfo, member.User))
                    {
                        member.User.SetAnonymousName(value.UserInfo.AnonymousName);
                        result.Add(member);
                    }
                }
            }
            else
            {
                // The first session id goes into Create and the rest are applied afterwards.
                // Storing the new member under its key makes the bulk write insert it.
                var newMember = RoomOnlineMember.Create(value.DomainId, value.RoomName, value.UserInfo, value.Sessions.First(), value.Item.Popup, null, value.IsStream);
                foreach (var session in value.Sessions.Skip(1))
                    newMember.UpdateSessionActivity(session, null, value.Item.IsRecorder, value.Item.Popup);
                chatMembers[key] = newMember;
            }
        }

        // result holds only renamed anonymous members, which need a second update for their name.
        await BulkWriteOrUpdate(chatMembers.Values.ToList(), result);
    }

    private async Task BulkWriteOrUpdate(IEnumerable<RoomOnlineMember> members, IEnumerable<RoomOnlineMember> changedAnonymousMembers)
    {
        // Writes in chunks of 1000, so 2500 members take three calls (1000, 1000, 500). Only
        // Sessions and ActivityDate are set on existing documents.
        foreach (var chunk in members.Chunk(MaxUpdateChunkSize))
            await _members.UpdateOrAddAll(chunk, member => Builders<RoomOnlineMember>.Update
                                                           .Set(x => x.Sessions, member.Sessions)
                                                           .Set(x => x.ActivityDate, member.ActivityDate));

        foreach (var chunk in changedAnonymousMembers.Chunk(MaxUpdateChunkSize))
        {
            // Each changed name becomes a separate update matched by document Id.
            var updates = chunk.Select(member => new UpdateOneModel<RoomOnlineMember>(Builders<RoomOnlineMember>.Filter.Where(x => x.Id == member.Id),
                                                                                      Builders<RoomOnlineMember>.Update.Set(x => x.User.AnonymousName, member.User.AnonymousName)))
                               .ToList();
            await _members.UpdateAll(updates);
        }
    }

    public async Task<RoomUsersAndRoomsCount> CountRoomUsersAndRoomsBySubsystem(string domainId, bool isStream)
    {
        var groupByRoom = (await GetActiveRoomsMembersBySubsystem(domainId, isStream)).ToArray();
        // Adds up ConferencingSessionsCount over every room that passed FilterRealMembers and
        // counts those rooms.
        return new RoomUsersAndRoomsCount(groupByRoom.Sum(x => x.Sum(s => s.ConferencingSessionsCount)), groupByRoom.Length);
    }

    public async Task<IDictionary<string, int>> GetVcsRoomsWithSessionsCount(string domainId)
    {
        var groupByRoom = await GetActiveRoomsMembersBySubsystem(domainId, false);
        // Uses the non-stream subsystem (ByVks) and maps each qualifying room name to its total
        // conferencing sessions.
        return groupByRoom.ToDictionary(x => x.Key, x => x.Sum(y => y.ConferencingSessionsCount));
    }

    private async Task<IEnumerable<IGrouping<string, RoomOnlineMember>>> GetActiveRoomsMembersBySubsystem(string domainId, bool isStream)
    {
        var query = _members.GetAll().Where(x => x.DomainId == domainId)
                            .OnlyActive();
        query = isStream
                    ? query.ByStream()
                    : query.ByVks();

        // A failed query gives an empty array, which results in no rooms.
        var members = await WrapDbOperation(async () => await query.ToArrayAsync(), []);

        var groupByRoom = members.GroupBy(g => g.RoomName);
        return FilterRealMembers(groupByRoom);
    }
    
    private static IEnumerable<IGrouping<string, RoomOnlineMember>> FilterRealMembers(IEnumerable<IGrouping<string, RoomOnlineMember>> groupByRoom)
    {
        // Hall rooms are dropped. A main room is kept when at least two of its members have
        // conferencing sessions, or one member has two or more. Example: counts 1 and 0 fail, a
        // single member with 2 passes.
        return groupByRoom.Where(roomMembers =>
        {
            if (roomMembers.Key.Contains(SessionHallDelimiter))
                return false;

            var members = roomMembers.Where(m => m.ConferencingSessionsCount > 0).ToList();
            return members.Count >= MinUserCountInConference || members.Any(m => m.ConferencingSessionsCount >= MinUserCountInConference);
        });
    }

    private async Task<List<RoomOnlineMember>> FindMembers(List<UpdateSessionRequest> activeChatSession)
    {
        // Returns early so that no query is sent when there are no requests.
        if (!activeChatSession.Any())
            return [];

        var result = new List<RoomOnlineMember>(activeChatSession.Count);
        foreach (var chunk in activeChatSession.Chunk(MaxReadChunkSize))
        {
            // Builds one Or filter per chunk of up to 2000 requests. Each branch matches domain,
            // room and either UserId or AnonymousId, depending on the request.
            var filter = Builders<RoomOnlineMember>.Filter.Or(chunk.Select(session => !session.UserInfo.IsAnonymous
                                                                                           ? Builders<RoomOnlineMember>.Filter.Eq(x => x.DomainId, session.DomainId) &
                                                                                             Builders<RoomOnlineMember>.Filter.Eq(x => x.RoomName, session.RoomName) &
                                                                                             Builders<RoomOnlineMember>.Filter.Eq(x => x.User.UserId, session.UserInfo.UserId)
                                                                                           : Builders<RoomOnlineMember>.Filter.Eq(x => x.DomainId, session.DomainId) &
                                                                                             Builders<RoomOnlineMember>.Filter.Eq(x => x.RoomName, session.RoomName) &
                                                                                             Builders<RoomOnlineMember>.Filter.Eq(x => x.User.AnonymousId, session.UserInfo.AnonymousId)));

            var chatMembers = await _members.Find(filter);

            result.AddRange(chatMembers);
        }

        return result;
    }

    /// <summary>
    /// Same identity choice as in ProlongateSessions, so one user's hall and main-room records
    /// compare equal.
    /// </summary>
    private static string GetUserOrAnonymousId(RoomOnlineMember roomOnlineMember) => roomOnlineMember.User.IsAnonymous
                                                                                        ? roomOnlineMember.User.AnonymousId
                                                                                        : roomOnlineMember.User.UserId;

    /// <summary>
    /// Callers pass the request's UserInfo first and the stored member's second, and only
    /// AnonymousName is compared.
    /// </summary>
    private static bool IsAnonymousNameChanged(UserInfo oldUser, UserInfo newUser) => oldUser.AnonymousName != newUser.AnonymousName;

    /// <summary>
    /// Catches every exception type, logs it with its message and returns the fallback value, so
    /// callers see failure as an ordinary empty or null result.
    /// </summary>
    private async Task<T> WrapDbOperation<T>(Func<Task<T>> exec, T fallbackValue)
    {
        try
        {
            return await exec();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            return fallbackValue;
        }
    }

    /// <summary>
    /// Must build the same text as the RoomOnlineMember overload, or stored members would never
    /// match requests. Example: user "42" in room "r", domain "d" gives "user_42_r_d".
    /// </summary>
    private static string GetMemberKey(UserInfo userInfo, string roomName, string domainId)
    {
        return userInfo.IsAnonymous
                   ? $"anonymous_{userInfo.AnonymousId}_{roomName}_{domainId}"
                   : $"user_{userInfo.UserId}_{roomName}_{domainId}";
    }

    /// <summary>
    /// The "user_" and "anonymous_" prefixes keep a user id and an anonymous id with the same text
    /// apart.
    /// </summary>
    private static string GetMemberKey(RoomOnlineMember chatMember)
    {
        return chatMember.User.IsAnonymous
                   ? $"anonymous_{chatMember.User.AnonymousId}_{chatMember.RoomName}_{chatMember.DomainId}"
                   : $"user_{chatMember.User.UserId}_{chatMember.RoomName}_{chatMember.DomainId}";
    }

    /// <summary>
    /// Threshold used by FilterRealMembers, both for the number of members with sessions and for
    /// the session count of a single member.
    /// </summary>
    private const int    MinUserCountInConference = 2;
    private readonly IExtendedRepository<RoomOnlineMember> _members;
    private readonly ILogger<RoomOnlineMembersService> _logger;
    /// <summary>
    /// Limits how many request branches go into a single Or filter in FindMembers.
    /// </summary>
    private const    int MaxReadChunkSize   = 2000;
    /// <summary>
    /// Batch size for both update passes in BulkWriteOrUpdate.
    /// </summary>
    private const    int MaxUpdateChunkSize = 1000;
    /// <summary>
    /// Separates a main room name from a session hall id in stored room names.
    /// </summary>
    private const    char SessionHallDelimiter = '@';
}

/*
 * Tracks who is online in conference rooms and stream rooms by buffering writes in memory and
 * flushing them from two background loops. A join is queued by session id and written to the
 * member store in one batch every five seconds, or at once under test runners. Keep-alives for
 * members and viewer session ids are queued and flushed once a minute by a second loop that swaps
 * each buffer for a fresh one. Stream viewers are written straight to a repository, and reads go
 * to the member service, with a distributed cache for per-domain stats and an in-memory key cache
 * for anonymous lookups. Dispose sets a flag that both loops check between passes.
 */
using System.Collections.Concurrent;
using System.Collections.ObjectModel;

using Backyard;
using Backyard.Data.Extensions;
using Backyard.Data.MongoDb;
using Backyard.Messaging;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using MongoDB.Driver;

using TelnoVik.Talk.Actors.Entities;
using TelnoVik.Talk.Common.Configuration;
using TelnoVik.Talk.Platform.Users.Services;
using TelnoVik.Talk.DistributedCache.Abstractions;
using TelnoVik.Talk.MongoDb;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Rooms.Online.Entities;
using TelnoVik.Talk.Rooms.Online.Events;
using TelnoVik.Talk.Rooms.Online.Extensions;

namespace TelnoVik.Talk.Rooms.Online
{
    /// <summary>
    /// Request threads fill the three buffer fields below and the background loops drain them, so
    /// every buffer is a concurrent collection.
    /// </summary>
    internal class RoomActivityService : IRoomActivityService
    {
        public RoomActivityService(
            IRoomOnlineMembersService members,
            IMessageSender messageSender,
            IExtendedRepository<RoomOnlineViewer> viewers,
            ILogger<RoomActivityService> logger,
            ITalkDistributedCache cache,
            [FromKeyedServices("RoomActivityService")] ITalkInMemoryCache onlineMembersCache)
        {
            _messageSender = messageSender;
            _members = members;
            _logger = logger;
            _cache = cache;
            _viewers = viewers;

            // The timer must exist before the push loop starts, because that loop awaits its ticks
            // straight away; the buffer fields are set by field initializers, which run before
            // this body.
            _pushUserToStorageTimer = new PeriodicTimer(PushUsersInterval);

            _pushUserToStorageTask = Task.Factory.StartNew(
                PushOrUpdateUsersToStorage,
                TaskCreationOptions.LongRunning);

            _updateSessionsTask = Task.Factory.StartNew(
                UpdateSessionsTask,
                TaskCreationOptions.LongRunning);

            // Entries live one hour and are keyed by each member's own RoomOnlineMemberKey, which
            // lets InvalidateCache drop a single member.
            _onlineMembersCache = new BulkKeyCache<RoomOnlineMemberKey, RoomOnlineMember>(onlineMembersCache, TimeSpan.FromHours(1), u => u.ToRoomOnlineMemberKey());
        }

        /// <summary>
        /// The join is not stored here; it is queued under its session id. TryAdd keeps the first
        /// request, so a second join with the same session id before the next flush is dropped. The
        /// start event is published in every case.
        /// </summary>
        public async Task JoinToRoom(string domainId, string roomName, UserInfo user, string sessionId, bool isRecorder = false, bool popup = false, bool isStream = false)
        {
            _membersForPush.TryAdd(
                sessionId,
                new UpdateSessionRequest
                {
                    UserInfo = user,
                    DomainId = domainId,
                    SessionId = sessionId,
                    IsRecorder = isRecorder,
                    RoomName = roomName,
                    Popup = popup,
                    IsStream = isStream
                });

            // Test runners flush at once so a member is in the store as soon as this method
            // returns, rather than up to five seconds later.
            if (EnvironmentSettings.IsFunctionalTestsRunner() || EnvironmentSettings.IsPlaywrightTestsRunner())
                await FlushNewSessions();

            await _messageSender.PublishEventAsync(
                new RoomSessionStartedEvent
                {
                    DomainId = domainId,
                    RoomName = roomName,
                    SessionId = sessionId,
                    UserInfo = user,
                    Timestamp = DateTime.UtcNow
                });
        }

        /// <summary>
        /// Viewers skip the join buffer and are added to the repository directly; queuing the
        /// session as alive lets the next one-minute pass refresh its activity date.
        /// </summary>
        public async Task<RoomOnlineViewer> JoinToRoomAsStreamViewer(
            string domainId,
            string roomName,
            UserInfo user,
            UserGeoInfo geoInfo,
            string sessionId,
            string streamKey)
        {
            var chatViewer = RoomOnlineViewer.Create(domainId, roomName, user, geoInfo, sessionId, streamKey);

            await _viewers.TryAdd(chatViewer);
            SetViewerSessionAlive(sessionId);

            return chatViewer;
        }

        /// <summary>
        /// Viewer rows are not deleted. ActivityDate is set to DateTime.MinValue, which is older
        /// than any cutoff of now minus ExpirationPeriod, so search and statistics stop counting
        /// every row with this session id. LastSeenDate records the exit.
        /// </summary>
        public async Task LeaveFromRoomAsStreamViewer(string sessionId)
        {
            var filter = Builders<RoomOnlineViewer>.Filter.Eq(x => x.SessionId, sessionId);
            var update = Builders<RoomOnlineViewer>.Update
                                .Set(x => x.ActivityDate, DateTime.MinValue)
                                .Set(x => x.LastSeenDate, DateTime.Now);

            await _viewers.TryUpdateMany(filter, update);
        }

        public async Task LeaveFromRoom(string domainId, string roomName, UserInfo user, string sessionId)
        {
            // Drops any queued keep-alive first, so the minute loop cannot prolong the session
            // that is ending.
            _updateAliveSessionsCache.TryRemove(sessionId, out _);

            // If the join is still queued, removing it cancels it before it ever reaches the
            // store. Otherwise the stored member loses this session. If no member is found, the
            // method returns early and no end event is sent.
            if (_membersForPush.TryRemove(sessionId, out _) == false)
            {
                var member = await FindMember(domainId, roomName, user);

                if (member == null)
                    return;

                member.RemoveSession(sessionId);

                await _members.AddOrUpdate(member);
            }

            await _messageSender.PublishEventAsync(
                new RoomSessionEndEvent
                {
                    SessionId = sessionId,
                    RoomName = roomName,
                    UserInfo = user,
                    DomainId = domainId,
                    Timestamp = DateTime.UtcNow
                });
        }

        public Task<RoomOnlineMember[]> GetRoomMembers(string domainId, string roomName, string? sessionHallId = null)
        {
            // A null or empty room name throws ArgumentNullException here, and so does every
            // caller routed through this method.
            if (string.IsNullOrEmpty(roomName))
                throw new ArgumentNullException();

            return _members.GetActiveMembers(domainId, roomName, sessionHallId);
        }

        /// <summary>
        /// Keeps only members with at least one conferencing session and groups them by RoomName.
        /// For rooms ["a","b"], where a has a member with 2 sessions and b only members with 0, the
        /// result holds "a" alone.
        /// </summary>
        public async Task<IReadOnlyDictionary<string, RoomOnlineMember[]>> GetConferencingRoomsMembers(string domainId, string[] roomNames)
        {
            // An empty name list returns an empty dictionary without querying the member service.
            if (roomNames.Length == 0)
                return new ReadOnlyDictionary<string, RoomOnlineMember[]>(new Dictionary<string, RoomOnlineMember[]>());

            var members = await _members.GetActiveMembers(domainId, roomNames);
            return new ReadOnlyDictionary<string, RoomOnlineMember[]>(members.Where(m => m.ConferencingSessionsCount > 0).ToArray().GroupBy(m => m.RoomName).ToDictionary(x => x.Key, x => x.ToArray()));
        }

        /// <summary>
        /// Queued until the next minute pass. TryAdd keeps the first request per session in each
        /// window, and later calls in the same window are ignored.
        /// </summary>
        public void SetSessionAlive(string domainId, string roomName, UserInfo user, string sessionId, bool isRecorder, bool popup)
        {
            _updateAliveSessionsCache.TryAdd(sessionId,
                new UpdateSessionRequest
                {
                    DomainId = domainId,
                    RoomName = roomName,
                    SessionId = sessionId,
                    UserInfo = user,
                    IsRecorder = isRecorder,
                    Popup = popup
                });
        }

        /// <summary>
        /// The bag allows duplicates, and the update loop removes them with Distinct before
        /// writing.
        /// </summary>
        public void SetViewerSessionAlive(string sessionId)
        {
            _viewerSessionsCache.Add(sessionId);
        }


        public Task<int> GetRoomActiveMembersCount(string domainId, string roomName, string? sessionHallId = null)
        {
            return _members.GetActiveMembersCount(domainId, roomName, sessionHallId);
        }

        public Task<int> GetMainRoomActiveMembersCount(string domainId, string roomName)
        {
            return _members.GetMainRoomActiveMembersCount(domainId, roomName);
        }

        /// <summary>
        /// With useCache false the member service is queried and nothing is stored in the cache.
        /// </summary>
        public async Task<TelnoVik.Talk.Rooms.Online.Entities.RoomUsersAndRoomsCount> CountRoomUsersAndRoomsBySusbsystem(string domainId, bool useCache, bool isStream)
        {
            if (!useCache)
            {
                return await _members.CountRoomUsersAndRoomsBySubsystem(domainId, isStream);
            }

            // The cache key holds the domain and the isStream flag, so each subsystem reads its
            // own cached entry.
            var cacheKey = "room_users_stats_" + domainId + "_" + (isStream ? "stream" : "rooms");

            // A non-null cached value is returned as is. A miss falls through, computes the counts
            // and stores them.
            var result = await _cache.Get<TelnoVik.Talk.Rooms.Online.Entities.RoomUsersAndRoomsCount>(cacheKey, default);
            if (result is not null)
            {
                return result;
            }

            result = await _members.CountRoomUsersAndRoomsBySubsystem(domainId, isStream);

            // The lifetime depends on size. RoomsCount 29 is cached for 5 seconds, and 30 or more
            // for one minute.
            await _cache.Set(cacheKey, result, result.RoomsCount >= LargeSpaceRoomCountThreshold  ? LargeSpaceRoomStatsCachePeriod : RoomStatsCachePeriod);

            return result;
        }

        public Task<IDictionary<string, int>> GetRoomsWithSessionsCount(string domainId)
        {
            return _members.GetVcsRoomsWithSessionsCount(domainId);
        }

        public Task<UserRoomsInfo[]> GetUsersActiveRooms(User[] users)
        {
            // An empty users array returns an empty result without calling the member service.
            if (users.Any())
                return _members.GetUsersActiveRooms(users);

            return Task.FromResult(Array.Empty<UserRoomsInfo>());
        }

        /// <summary>
        /// Copies the new AnonymousName onto the stored member and saves it; if no member is found,
        /// nothing happens.
        /// </summary>
        public async Task UpdateAnonymousMemberName(string domainId, string roomName, UserInfo user)
        {
            var member = await FindMember(domainId, roomName, user);

            if (member != null)
            {
                member.User.SetAnonymousName(user.AnonymousName);
                await _members.AddOrUpdate(member);
            }
        }

        public Task<RoomOnlineMember[]> GetRoomAnonymousMembers(string domainId, string roomName, string[] anonymousIds)
        {
            return _members.FindMemberByAnonymousId(domainId, roomName, anonymousIds);
        }

        /// <summary>
        /// The loader drops keys without an AnonymousId and runs one query per domain and room.
        /// Keys (d1,r1,a), (d1,r1,b) and (d1,r2,c) become two queries: [a,b] for r1 and [c] for r2.
        /// </summary>
        public async Task<RoomOnlineMember[]> GetRoomAnonymousMembers(RoomOnlineMemberKey[] anonymousKeys)
        {
            return (await _onlineMembersCache.FetchUncached(anonymousKeys,
                    async keys =>
                    {
                        var groups = keys.Where(key => key.AnonymousId != null)
                                         .GroupBy(key => new {key.DomainId, key.RoomName});
                        var result = new List<RoomOnlineMember>();

                        foreach (var group in groups)
                        {
                            var domainId = group.Key.DomainId;
                            var roomName = group.Key.RoomName;
                            var anonymousIds = group.Select(key => key.AnonymousId!).ToArray();
                            var members = await GetRoomAnonymousMembers(domainId, roomName, anonymousIds);
                            result.AddRange(members);
                        }

                        return result;
                    }))
                .ToArray();
        }

        public async Task<string[]> GetAnonymousMemberRooms(string domainId, string anonymousId)
        {
            return await _members.FindRoomsByAnonymousId(domainId, anonymousId);
        }

        public void InvalidateCache(RoomOnlineMemberKey key)
        {
            _onlineMembersCache.Invalidate(key);
        }

        /// <summary>
        /// Throws when either the room or the domain is null or empty. Only viewer rows whose
        /// ActivityDate lies within ExpirationPeriod of now are searched.
        /// </summary>
        public async Task<UserInfo[]> SearchStreamViewers(string domainId, string roomName, string query, int top, int? skip, bool distinctByUser = false)
        {
            if (string.IsNullOrEmpty(roomName) || string.IsNullOrEmpty(domainId))
                throw new ArgumentNullException();

            var utcNow = DateTime.UtcNow;
            var fromActivity = utcNow.Add(-RoomOnlineMemberSession.ExpirationPeriod);

            var filter = _viewers.GetAll().Where(x => x.DomainId == domainId &&
                                                  x.RoomName == roomName &&
                                                  x.ActivityDate >= fromActivity);

            if (!string.IsNullOrEmpty(query))
            {
                // The query is lowercased and matched as a prefix of the lowercased surname, first
                // name or anonymous name.
                query = query.ToLower();
                filter = filter.Where(x => x.User.SurName.ToLower().StartsWith(query) ||
                                           x.User.FirstName.ToLower().StartsWith(query) ||
                                           x.User.AnonymousName.ToLower().StartsWith(query));
            }

            // Without distinctByUser, skip and take page over raw viewer rows, so a user with
            // several sessions can appear more than once.
            if (!distinctByUser)
            {
                if (skip.HasValue)
                    filter = filter.Skip(skip.Value);

                filter = filter.Take(top);

                return (await filter.ToArrayAsync()).Select(x => x.User).ToArray();
            }

            // Rows are sorted by Id before grouping by ViewerKey, so First() takes each viewer's
            // earliest row. Sorting the groups by that Id gives a stable order for skip and take.
            var result = filter.OrderBy(x => x.Id)
                               .GroupBy(x => x.ViewerKey)
                               .Select(x => new
                               {
                                   User = x.First().User,

                                   x.First().ViewerKey,
                                   x.First().Id
                               })
                               .OrderBy(x => x.Id)
                               .AsQueryable();

            if (skip.HasValue)
                result = result.Skip(skip.Value);

            result = result.Take(top);

            return (await result.ToListAsync()).Select(x => x.User).ToArray();
        }

        /// <summary>
        /// Counts active viewer rows per StreamKey, which means each stored row is counted, not
        /// each distinct user. Domain and room are taken from the first row of each group.
        /// </summary>
        public Task<RoomOnlineViewerStatistic[]> GetViewersStatistics()
        {
            var fromActivity = DateTime.UtcNow.Add(-RoomOnlineMemberSession.ExpirationPeriod);
            return _viewers.GetAll()
                           .Where(x => x.ActivityDate >= fromActivity)
                           .GroupBy(x => x.StreamKey)
                           .Select(x => new RoomOnlineViewerStatistic()
                           {
                               ViewersCount = x.Count(),
                               DomainId = x.First().DomainId,
                               RoomName = x.First().RoomName,
                               StreamKey = x.First().StreamKey,
                           }).ToArrayAsync();
        }

        /// <summary>
        /// Disposing the timer ends the push loop's wait. The update loop stops only after its
        /// current delay, up to one minute.
        /// </summary>
        public void Dispose()
        {
            _isDisposed = true;
            _pushUserToStorageTimer.Dispose();
        }

        private async Task UpdateSessionsTask()
        {
            while (!_isDisposed)
            {
                try
                {
                    // The reference is swapped before the await, so keep-alives that arrive during
                    // the write go into the new dictionary for the next pass.
                    var items = _updateAliveSessionsCache;
                    _updateAliveSessionsCache = new ConcurrentDictionary<string, UpdateSessionRequest>();

                    await _members.ProlongateSessions(items.Values);

                    var viewersCache = _viewerSessionsCache;
                    _viewerSessionsCache = new ConcurrentBag<string>();

                    // One session may be marked alive many times in a minute, so repeats are
                    // removed before the update.
                    var sessionsIds = viewersCache.Distinct().ToList();

                    await UpdateViewersActivityDate(sessionsIds);
                }
                catch (Exception ex)
                {
                    // A failed pass is logged and the loop goes on; the next pass starts after the
                    // normal delay.
                    _logger.LogWarning(ex, "Ошибка при обновлений сессий в чате");
                }

                // The delay follows the work, so passes are one minute plus the write time apart.
                await Task.Delay(UpdateSessionsInterval);
            }
        }

        private async Task PushOrUpdateUsersToStorage()
        {
            while (!_isDisposed)
            {
                // Ticks every five seconds. An error in a flush is logged and the loop keeps
                // going.
                await _pushUserToStorageTimer.WaitForNextTickAsync();
                try
                {
                    await FlushNewSessions();
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Ошибка при добавлении новых пользователей в чате");
                }
            }
        }

        /// <summary>
        /// Takes a snapshot of the keys, then removes each one. A key added after the snapshot
        /// waits for the next flush, and a key already taken by LeaveFromRoom yields null and is
        /// filtered out. All remaining sessions go to the store in one batch, and no call is made
        /// when none remain.
        /// </summary>
        internal async Task FlushNewSessions()
        {
            var sessions = _membersForPush.Keys.ToArray()
                                          .Select(key =>
                                          {
                                              if (!_membersForPush.TryRemove(key, out var session))
                                                  return null;

                                              return session;
                                          })
                                          .Where(x => x != null)
                                          .ToArray();
            if (sessions!.Any())
                await _members.AddOrUpdateUserSessions(sessions!);
        }

        /// <summary>
        /// Anonymous users are looked up by AnonymousId, all others by UserId.
        /// </summary>
        private async Task<RoomOnlineMember?> FindMember(string domainId, string roomName, UserInfo user)
        {
            if (string.IsNullOrEmpty(roomName))
                throw new ArgumentNullException();

            if (user.IsAnonymous)
                return await _members.FindMemberByAnonymousId(domainId, roomName, user.AnonymousId!);

            return await _members.FindMemberByUserId(domainId, roomName, user.UserId!);
        }

        /// <summary>
        /// The actor's Id is read as an anonymous id or a user id, depending on IsAnonymous.
        /// </summary>
        public async Task<RoomOnlineMember?> FindActiveRoomMemberByActor(string domainId, string roomName, Actor actor)
        {
            if (actor.IsAnonymous)
                return await _members.FindActiveMemberByAnonymousId(domainId, roomName, actor.Id);

            return await _members.FindActiveMemberByUserId(domainId, roomName, actor.Id);
        }

        /// <summary>
        /// Moves ActivityDate and LastSeenDate to now for every row with a listed session id, which
        /// keeps those viewers inside the window checked by search and statistics.
        /// </summary>
        private async Task UpdateViewersActivityDate(List<string> sessionsIds)
        {
            var filter = Builders<RoomOnlineViewer>.Filter.In(x => x.SessionId, sessionsIds);
            var update = Builders<RoomOnlineViewer>.Update
                                .Set(x => x.ActivityDate, DateTime.Now)
                                .Set(x => x.LastSeenDate, DateTime.Now);

            await _viewers.TryUpdateMany(filter, update);
        }

        /// <summary>
        /// Adds up ConferencingSessionsCount over the active members. Members with 2 and 3 sessions
        /// give 5.
        /// </summary>
        public async Task<int> GetRoomActiveMembersSessionsCount(string domainId, string roomName)
        {
            var members = await GetRoomMembers(domainId, roomName);

            return members.Sum(m => m.ConferencingSessionsCount);
        }

        public async Task<bool> IsUserInRoom(string domainId, string roomName, UserInfo user)
        {
            RoomOnlineMember? member;
            if (user.IsAnonymous)
                member = await _members.FindActiveMemberByAnonymousId(domainId, roomName, user.AnonymousId!);
            else
                member = await _members.FindActiveMemberByUserId(domainId, roomName, user.UserId!);

            // True only when an active member is found for the user's anonymous id or user id.
            return member != null;
        }

        /// <summary>
        /// Joins waiting for the five-second flush, keyed by session id; LeaveFromRoom removes
        /// entries from it to cancel joins.
        /// </summary>
        private volatile ConcurrentDictionary<string, UpdateSessionRequest> _membersForPush = new ConcurrentDictionary<string, UpdateSessionRequest>();
        /// <summary>
        /// Member keep-alives for the current minute; the update loop replaces this dictionary on
        /// each pass.
        /// </summary>
        private ConcurrentDictionary<string, UpdateSessionRequest> _updateAliveSessionsCache = new ConcurrentDictionary<string, UpdateSessionRequest>();

        /// <summary>
        /// Viewer session ids marked alive since the last pass; duplicates are expected.
        /// </summary>
        private ConcurrentBag<string> _viewerSessionsCache = new ConcurrentBag<string>();

        private static readonly TimeSpan PushUsersInterval = TimeSpan.FromSeconds(5);
        private static readonly TimeSpan UpdateSessionsInterval = TimeSpan.FromMinutes(1);

        private static readonly TimeSpan RoomStatsCachePeriod = TimeSpan.FromSeconds(5);
        private static readonly TimeSpan LargeSpaceRoomStatsCachePeriod = TimeSpan.FromMinutes(1);
        /// <summary>
        /// Counts at or above this value get the one-minute stats lifetime instead of five seconds.
        /// </summary>
        private const int LargeSpaceRoomCountThreshold = 30;

        private readonly IRoomOnlineMembersService _members;
        private readonly ITalkDistributedCache _cache;
        private readonly Task _updateSessionsTask;
        private readonly Task _pushUserToStorageTask;
        private readonly ILogger<RoomActivityService> _logger;
        private readonly BulkKeyCache<RoomOnlineMemberKey, RoomOnlineMember> _onlineMembersCache;
        private readonly IExtendedRepository<RoomOnlineViewer> _viewers;
        private readonly IMessageSender _messageSender;
        /// <summary>
        /// Checked by both loops between passes and set only by Dispose.
        /// </summary>
        private bool _isDisposed;

        private readonly PeriodicTimer _pushUserToStorageTimer;
    }
}

/*
 * Public contract for tracking presence in rooms: joining and leaving as members or stream
 * viewers, keeping sessions alive, and reading members, counts and viewer statistics. Members are
 * addressed by domain, room name and user, while a stream viewer leaves or is kept alive by
 * session id alone. The keepalive and cache invalidation calls are synchronous; joins, leaves and
 * queries return tasks.
 */
using TelnoVik.Talk.Actors.Entities;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Rooms.Online.Entities;

namespace TelnoVik.Talk.Rooms.Online
{
    public interface IRoomActivityService
    {
        /// <summary>
        /// The three flags default to false, so a plain call joins an ordinary non-recorder,
        /// non-popup, non-stream session.
        /// </summary>
        Task JoinToRoom(string domainId, string roomName, UserInfo user, string sessionId, bool isRecorder = false, bool popup = false, bool isStream = false);
        Task<RoomOnlineViewer> JoinToRoomAsStreamViewer(string domainId, string roomName, UserInfo user, UserGeoInfo geoInfo, string sessionId, string streamKey);
        Task LeaveFromRoomAsStreamViewer(string sessionId);
        Task LeaveFromRoom(string domainId, string roomName, UserInfo user, string sessionId);
        /// <summary>
        /// sessionHallId defaults to null, and GetRoomActiveMembersCount takes it the same way.
        /// </summary>
        Task<RoomOnlineMember[]> GetRoomMembers(string domainId, string roomName, string sessionHallId = null);
        Task<IReadOnlyDictionary<string, RoomOnlineMember[]>> GetConferencingRoomsMembers(string domainId, string[] roomNames);
        void SetSessionAlive(string domainId, string roomName, UserInfo user, string sessionId, bool isRecorder, bool popup);
        void SetViewerSessionAlive(string sessionId);
        Task<int> GetRoomActiveMembersCount(string domainId, string roomName, string sessionHallId = null);
        Task<int> GetMainRoomActiveMembersCount(string domainId, string roomName);
        /// <summary>
        /// useCache lets the caller choose a cached or a fresh result. isStream, false by default,
        /// selects which subsystem is counted.
        /// </summary>
        Task<RoomUsersAndRoomsCount> CountRoomUsersAndRoomsBySusbsystem(string domainId, bool useCache, bool isStream = false);
        Task<IDictionary<string, int>> GetRoomsWithSessionsCount(string domainId);
        Task<UserRoomsInfo[]> GetUsersActiveRooms(User[] users);
        Task UpdateAnonymousMemberName(string domainId, string roomName, UserInfo user);
        Task<RoomOnlineMember[]> GetRoomAnonymousMembers(string domainId, string roomName, string[] anonymousIds);
        /// <summary>
        /// Each key carries its own domain and room, so one call can cover anonymous members of
        /// several rooms.
        /// </summary>
        Task<RoomOnlineMember[]> GetRoomAnonymousMembers(RoomOnlineMemberKey[] anonymousKeys);
        Task<string[]> GetAnonymousMemberRooms(string domainId, string anonymousId);
        void InvalidateCache(RoomOnlineMemberKey key);
        Task<UserInfo[]> SearchStreamViewers(string domainId, string roomName, string query, int top, int? skip, bool distinctByUser = false);
        Task<RoomOnlineViewerStatistic[]> GetViewersStatistics();
        Task<RoomOnlineMember> FindActiveRoomMemberByActor(string domainId, string roomName, Actor actor);
        Task<int> GetRoomActiveMembersSessionsCount(string domainId, string roomName);
        Task<bool> IsUserInRoom(string domainId, string roomName, UserInfo user);
    }
}

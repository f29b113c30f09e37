/*
 * Internal storage-facing contract for RoomOnlineMember records, registered in RoomsOnlineModule
 * as a singleton RoomOnlineMembersService. It adds or updates single members, applies batches of
 * UpdateSessionRequest, counts members, and looks members up by anonymous id or user id.
 */
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Rooms.Online.Entities;

namespace TelnoVik.Talk.Rooms.Online
{
    internal interface IRoomOnlineMembersService
    {
        Task AddOrUpdate(RoomOnlineMember member);
        Task<RoomOnlineMember[]> GetActiveMembers(string domainId, string roomName, string sessionHallId = null);
        Task<RoomOnlineMember[]> GetActiveMembers(string domainId, string[] roomNames);
        /// <summary>
        /// This overload names its optional hall parameter sessionHall, and null is the default.
        /// </summary>
        Task<int> GetActiveMembersCount(string domainId, string roomName, string sessionHall = null);
        Task<int> GetMainRoomActiveMembersCount(string domainId, string roomName);
        /// <summary>
        /// Lookups by anonymous id and by user id each come as a plain and an Active variant with
        /// the same arguments.
        /// </summary>
        Task<RoomOnlineMember> FindMemberByAnonymousId(string domainId, string roomName, string anonymousId);
        Task<RoomOnlineMember> FindActiveMemberByAnonymousId(string domainId, string roomName, string anonymousId);
        Task<RoomOnlineMember[]> FindMemberByAnonymousId(string domainId, string roomName, string[] anonymousIds);
        Task<string[]> FindRoomsByAnonymousId(string domainId, string anonymousId);
        Task<RoomOnlineMember> FindMemberByUserId(string domainId, string roomName, string userId);
        Task<RoomOnlineMember> FindActiveMemberByUserId(string domainId, string roomName, string userId);
        /// <summary>
        /// Takes any collection of requests, whereas AddOrUpdateUserSessions takes an array.
        /// </summary>
        Task ProlongateSessions(ICollection<UpdateSessionRequest> activeChatSessions);
        Task<RoomUsersAndRoomsCount> CountRoomUsersAndRoomsBySubsystem(string domainId, bool isStream);
        Task<IDictionary<string, int>> GetVcsRoomsWithSessionsCount(string domainId);
        Task<UserRoomsInfo[]> GetUsersActiveRooms(IEnumerable<User> userIds);
        Task AddOrUpdateUserSessions(UpdateSessionRequest[] activeChatSessions);
    }
}

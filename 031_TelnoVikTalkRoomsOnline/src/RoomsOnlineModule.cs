/*
 * Registers the rooms-online services with dependency injection: MongoDB class maps for members
 * and viewers, singleton repositories for both, and the activity and member services.
 * UpdateSessionRequest carries one session's keepalive data to the member service.
 */
using Backyard.Data;
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Rooms.Online.Configuration;
using TelnoVik.Talk.Rooms.Online.Entities;

namespace TelnoVik.Talk.Rooms.Online
{
    public class RoomsOnlineModule: IModule
    {
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
            // Pairs each entity with the map that sets its collection and Id handling.
            dependencies.TryRegisterMongoMap<RoomOnlineMember, RoomOnlineMemberMap>()
                        .TryRegisterMongoMap<RoomOnlineViewer, RoomOnlineViewerMap>();
            dependencies.AddSingleton<IRoomActivityService, RoomActivityService>();
            // Both this line and the next name the implementation type, so the container builds
            // one HeavyLoadExtendedRepository for IExtendedRepository and a separate one for
            // IRepository.
            dependencies.AddSingleton<IExtendedRepository<RoomOnlineMember>, HeavyLoadExtendedRepository<RoomOnlineMember>>();
            dependencies.AddSingleton<IRepository<RoomOnlineMember>, HeavyLoadExtendedRepository<RoomOnlineMember>>();
            dependencies.AddSingleton<IExtendedRepository<RoomOnlineViewer>, ExtendedRepository<RoomOnlineViewer>>();
            dependencies.AddSingleton<IRoomOnlineMembersService, RoomOnlineMembersService>();
        }
    }

    /// <summary>
    /// Mirrors the arguments of SetSessionAlive plus IsStream, bundling one session for batch calls
    /// such as ProlongateSessions.
    /// </summary>
    internal class UpdateSessionRequest
    {
        public string DomainId { get; set; }
        public string RoomName { get; set; }
        public string SessionId { get; set; }
        public UserInfo UserInfo { get; set; }
        public bool IsRecorder { get; set; }
        public bool Popup { get; set; }
        public bool IsStream { get; set; }
    }
}

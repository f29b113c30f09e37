/*
 * Room storage contract beyond the extended repository: atomic multi-field updates by room id,
 * batch lookups by domain and room name, and removing one user from the moderators of every room
 * in a domain.
 */
using System.Linq.Expressions;

using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Rooms.Entities;

namespace TelnoVik.Talk.Rooms.Data
{
    public interface IRoomsRepository : IExtendedRepository<Room>
    {
        Task<Room> FindOneAndUpdate<T>(string roomId, IEnumerable<KeyValuePair<Expression<Func<Room, T>>, T>> expressionsDict);
        Task<Room[]> FindByRoomUniqueNames(ArraySegment<RoomUniqueName> names, CancellationToken cancellationToken, bool streamRoomsOnly = false);
        Task DeleteUserFromModeratorsAsync(string domainId, string userKey);
    }
}

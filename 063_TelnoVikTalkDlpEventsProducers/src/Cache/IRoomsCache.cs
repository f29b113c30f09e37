/*
 * Contract for looking up cached room flags by domain and room name.
 */
using System.Threading.Tasks;

namespace TelnoVik.Talk.Dlp.EventsProducers.Cache
{
    public interface IRoomsCache
    {
        Task<RoomCacheEntry> Get(string domainId, string roomName);
    }
}

/*
 * Room lookup contract covering several keys: name within a domain (with get-or-create), a set of
 * names, stream key, and SIP number, optionally including disabled numbers.
 */
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Rooms.Entities;

namespace TelnoVik.Talk.Rooms.Services
{
    public interface IRoomGetService
    {
        Task<Room> GetOrCreateByName(UserDomain domain, string conferenceName, bool ignoreDefaultSettings = false);
        Task<List<Room>> GetByNames(string domainId, string[] roomNames);
        Task<Room> GetByName(string domainId, string roomName);
        Task<Room> GetByStreamKey(string streamKey);
        Task<Room> GetBySipNumber(string sipNumber, bool includeDisabledSipNumbers = false);
    }
}

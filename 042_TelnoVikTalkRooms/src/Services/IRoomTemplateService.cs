/*
 * Reads a domain's default room template, optionally with domain features applied, and stores a
 * new default by domain id.
 */
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Rooms.Entities;

namespace TelnoVik.Talk.Rooms.Services
{
    public interface IRoomTemplateService
    {
        Task<RoomTemplate> GetDefaultRoomTemplate(UserDomain domain, bool shouldApplyDomainFeatures = true);
        Task SetDefaultRoomTemplate(string domainId, RoomTemplate roomTemplate);
    }
}

/*
 * Contract for kiosk daemon operations within a user domain. It covers creation and editing on
 * behalf of an owner, mass updates, status and token changes, and sync and heartbeat from the
 * kiosk. It also covers conference and equipment-check reports, search and paging, and tariff
 * checks on the kiosk count. The rest handles wallpaper, screensaver and group bookkeeping and
 * cancellations of recurring events. Try-prefixed methods report their outcome as a bool.
 */
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Kiosk.Api;
using TelnoVik.Talk.Kiosk.Domain;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Kiosk
{
    public interface IKioskDaemonService
    {
        Task<KioskDaemon> Create(UserDomain domain, Owner owner, string key, KioskDaemonCreateParameters parameters);
        Task<KioskDaemon> Update(UserDomain domain, Owner owner, string id, KioskDaemonUpdateParameters updateParameters);
        Task<bool> TryChangeKioskStatus(KioskDaemon kioskDaemon, KioskDaemonStatus status);
        Task<bool> TryAddNotificationUnitToAllKiosks(UserDomain domain, KioskNotificationUnit notificationUnit);
        Task<bool> TryRemoveNotificationUnitFromAllKiosks(UserDomain domain, KioskNotificationUnit notificationUnit);
        Task<(bool, string[])> TryApplyMassUpdate(UserDomain domain, Owner owner, HashSet<string> kioskIds, KioskDaemonMassUpdateParameters massUpdateParameters);
        Task<KioskDaemon> Heartbeat(UserDomain domain, string key);
        Task SetLastActivationDate(KioskDaemon kiosk, DateTime date);
        Task<KioskDaemon> Sync(UserDomain domain, string key, KioskDaemonSyncParameters parameters);
        /// <summary>
        /// Reports from a kiosk are addressed by domain id and token, not by daemon id.
        /// </summary>
        Task UpdateConferenceStatus(string domainId, string token, KioskConferenceStatus conferenceStatus);
        Task UpdateCheckStatus(string domainId, string token, KioskEquipmentCheckStatus equipmentCheckStatus);
        Task UpdateStatusNotificationEmails(string domainId, string kioskId, List<KioskNotificationUnit> notificationUnits);
        Task Delete(UserDomain domain, string id);
        Task EnsureKioskUser(UserDomain domain, string kioskId);
        /// <summary>
        /// Every filter is optional: by default there are no date bounds, pageSize is 0, order is
        /// descending and there is no query.
        /// </summary>
        Task<KioskDaemon[]> Get(UserDomain domain, DateTime? fromDate = null, DateTime? toDate = null, int pageSize = 0, bool ascendingOrder = false, string query = null);
        /// <summary>
        /// Returns one page of matches and a flag; Count takes the same request.
        /// </summary>
        Task<(KioskDaemon[], bool)> Search(UserDomain domain, SearchKioskRequest searchKioskRequest);
        Task<int> Count(UserDomain domain, SearchKioskRequest searchKioskRequest);
        Task<IEnumerable<string>> GetUniqueVersions(UserDomain domain);
        /// <summary>
        /// Same paging shape as the gadget service: a string offset and a batchSize of 15 by
        /// default.
        /// </summary>
        Task<(KioskDaemon[], bool)> GetAllByPage(string offset, int batchSize = 15);
        Task<KioskDaemon> EnsureById(string domainId, string id);
        Task<KioskDaemon> GetByKey(string key);
        Task<KioskDaemon> GetByToken(string domainId, string token);
        Task<KioskDaemon> GetById(string domainId, string id);
        Task<Dictionary<string, KioskDaemon>> GetByIds(string domainId, string[] kioskIds);
        Task<KioskDaemon> EnsureByKey(string domainId, string key);
        Task<Dictionary<string, KioskDaemon>> GetByUsersIds(string domainId, string[] usersIds);
        /// <summary>
        /// Takes the domain and how many kiosks are about to be enabled, 0 by default.
        /// </summary>
        Task CheckTariffKioskCount(UserDomain domain, int newEnabledCount = 0);
        Task<int> GetActiveKioskCount(string domainId);
        Task<List<KioskDaemon>> FindWithWallpaper(UserDomain domain, string wallpaperKey);
        Task<List<KioskDaemon>> FindWithoutSpecifiedWallpapers(UserDomain domain);
        Task DeleteWallpaper(string[] kioskIds, string wallpaperKey);
        Task<List<KioskDaemon>> FindKiosksWithScreensaver(UserDomain domain, string screensaverKey);
        Task DeleteScreensaver(string[] kioskIds, string screensaverKey);
        /// <summary>
        /// Moves the given kiosks into the group with groupKey and reports success as a bool.
        /// </summary>
        Task<bool> TryKiosksMoveToGroup(UserDomain domain, HashSet<string> kioskIds, string groupKey);
        Task UpdateToken(KioskDaemon kiosk);
        Task<KioskDaemon> EnsureByCode(string domainId, string kioskCode);
        /// <summary>
        /// Returns a bool; the delete counterpart takes only the recurrence event id, not the event
        /// id.
        /// </summary>
        Task<bool> SaveKioskRecurrenceEventCancellation(string domainId, string kioskToken, string eventId, string recurrenceEventId);
        Task DeleteKioskRecurrenceEventCancellation(string domainId, string kioskToken, string recurrenceEventId);
        Task<KioskDaemon> EnsureByToken(string domainId, string token);
    }
}

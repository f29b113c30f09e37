/*
 * Contract for gadget operations. It covers lookups by id, key, token or kiosk, and creation and
 * editing within a user domain. It also covers sync and heartbeat from a gadget by its token,
 * status changes, unlinking, blocking and unblocking all gadgets of a kiosk, and wallpaper
 * bookkeeping.
 */
using TelnoVik.Talk.Kiosk.Gadget.Domain;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Kiosk.Gadget
{
    public interface IKioskGadgetService
    {
        /// <summary>
        /// Paged read keyed by a string offset; the flag tells whether a next page is needed, and
        /// batchSize defaults to 15.
        /// </summary>
        Task<(KioskGadget[] gadgets, bool isNeedNextPage)> GetAllByPage(string offset, int batchSize = 15);
        Task<KioskGadget[]> GetForKiosk(UserDomain domain, string kioskId);
        Task<KioskGadget> EnsureById(UserDomain domain, string id);
        Task<KioskGadget> GetByKey(string key);
        Task<KioskGadget> GetByToken(string domainId, string token);
        Task<KioskGadget> Create(UserDomain domain, KioskGadgetCreateParameters createParameters);
        Task<KioskGadget> Update(UserDomain domain, string id, KioskGadgetUpdateParameters updateParameters);
        Task Delete(UserDomain domain, string id);
        Task DeleteForKiosk(string kioskId);
        Task<KioskGadget> Sync(UserDomain domain, string token, KioskGadgetSyncParameters parameters);
        Task<KioskGadget> Heartbeat(UserDomain domain, string token);
        Task ChangeStatus(KioskGadget gadget, KioskGadgetStatus status);
        Task Unlink(UserDomain domain, string id);
        Task BlockGadgetsByKiosk(string domainId, string kioskId);
        Task UnblockGadgetsByKiosk(string domainId, string kioskId);
        Task<List<KioskGadget>> FindWithWallpaper(UserDomain domain, string wallpaperKey);
        Task<List<KioskGadget>> FindWithoutSpecifiedWallpapers(UserDomain domain);
        /// <summary>
        /// Removes one wallpaper key from each of the listed gadgets.
        /// </summary>
        Task DeleteWallpaper(string[] gadgetIds, string wallpaperKey);
        Task<KioskGadget> EnsureByToken(string domainId, string token);
    }
}

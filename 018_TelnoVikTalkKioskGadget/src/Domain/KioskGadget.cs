/*
 * Kiosk gadget entity whose state changes only through its methods. Create builds a gadget in
 * NotActivated with a lowercased key and a token from IdGenerator. Update edits the type, title
 * and wallpapers. ModifyForSync records the machine and versions with a UTC sync time, and Unlink
 * drops the token and resets the status. None of these methods save anything, so callers must
 * persist the gadget after a change.
 */
using Backyard.Data;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Kiosk.Gadget.Domain
{
    public class KioskGadget : IHasPrimaryKey<string>
    {
        /// <summary>
        /// Internal, so code outside this assembly creates gadgets through Create.
        /// </summary>
        internal KioskGadget()
        {
        }

        public string Id { get; private set; }
        public string DomainId { get; private set; }
        public string KioskId { get; private set; }
        public string Key { get; private set; }
        public string Token { get; private set; }
        public KioskGadgetType Type { get; private set; }
        public string Title { get; private set; }
        public string[] WallpaperKeys { get; private set; }
        public KioskGadgetStatus Status { get; private set; }
        public string MachineName { get; private set; }
        public string Version { get; private set; }
        public string FrontVersion { get; private set; }
        public DateTime CreateDate { get; private set; }
        public DateTime? LastSyncTime { get; private set; }

        public static KioskGadget Create(UserDomain domain, string kioskId, string key, KioskGadgetType type, string title, string[] wallpaperKeys)
        {
            // Id is left unset here; the ObjectId generator in KioskGadgetMap assigns it when the
            // document is inserted.
            return new KioskGadget
                   {
                       DomainId = domain.Id,
                       KioskId = kioskId,
                       Key = key.ToLower(),
                       Token = IdGenerator.Generate(30),
                       Type = type,
                       Title = title,
                       WallpaperKeys = wallpaperKeys,
                       Status = KioskGadgetStatus.NotActivated,
                       CreateDate = DateTime.UtcNow,
                   };
        }

        public void Update(KioskGadgetType type, string title, string[] wallpaperKeys)
        {
            Type = type;
            Title = title;
            WallpaperKeys = wallpaperKeys;
        }

        public void ModifyForSync(string machineName, string version, string frontVersion)
        {
            MachineName = machineName;
            Version = version;
            // A null front version keeps the stored one, while a null machine name or version
            // overwrites its field.
            if (frontVersion != null)
                FrontVersion = frontVersion;
            LastSyncTime = DateTime.UtcNow;
        }

        public void ModifyActivityStatus(KioskGadgetStatus status)
        {
            Status = status;
        }

        public void Unlink()
        {
            // Clearing the token and resetting the status returns the gadget to its state after
            // Create, awaiting activation, except that no new token is issued here.
            Token = null;
            Status = KioskGadgetStatus.NotActivated;
        }
    }
}

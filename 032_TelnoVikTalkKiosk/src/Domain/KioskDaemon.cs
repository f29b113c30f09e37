/*
 * Models one kiosk machine in a user domain, as the document the daemon map stores. Records come
 * from one of three Create factories, which lowercase the key, default the status to NotActivated
 * and fill in a new GUID temp key when none is given. After that, state changes only through the
 * Modify methods and the few public setters. ModifyForSync takes the machine's report of its name,
 * versions and device lists and stamps LastActivityDate, which IsLaunched compares against a
 * heartbeat window. GetKey and GetToken fall back to other fields when their own value is null.
 */
using Backyard.Data;

using TelnoVik.Talk.Common;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Kiosk.Domain
{
    public class KioskDaemon : IHasPrimaryKey<string>
    {
        /// <summary>
        /// Internal, so code outside this assembly must use the public Create factories, which fill
        /// properties through object initializers.
        /// </summary>
        internal KioskDaemon()
        {
        }

        public string Id { get; private set; }
        public string DomainId { get; private set; }
        public string Key { get; private set; }

        /// <summary>
        /// Each Create overload fills this with a new GUID string when no value is passed, so a
        /// freshly created daemon always has one.
        /// </summary>
        public string TempKey { get; private set; }

        /// <summary>
        /// Set by GenerateToken in both public factories and in UpdateToken. The internal factory
        /// leaves it null, and in that case GetToken falls back to the key.
        /// </summary>
        public string Token { get; private set; }

        /// <summary>
        /// Returns Token, or GetKey's result when Token is null. GetKey in turn falls back to
        /// MachineName, so a daemon with all three unset yields null.
        /// </summary>
        public string GetToken()
        {
            return Token ?? GetKey();
        }

        /// <summary>
        /// Starts as an empty list. The first public factory takes the domain's kiosk feature list
        /// instead, and ModifyStatusNotificationEmails replaces it with whatever list it is given.
        /// </summary>
        public List<KioskNotificationUnit> StatusNotificationUnits { get; private set; } = [];

        public string MachineName { get; private set; }

        /// <summary>
        /// Prefers Key, which every factory stores lowercased. It falls back to MachineName, the
        /// name last set by ModifyForSync.
        /// </summary>
        public string GetKey()
        {
            return Key ?? MachineName;
        }

        public string UserId { get; internal set; }
        public string Title { get; private set; }
        public string Description { get; private set; }
        public string CalendarMailbox { get; internal set; }
        public KioskConfiguration Configuration { get; private set; }

        public DateTime CreateDate { get; private set; }
        /// <summary>
        /// Stamped with UtcNow by ModifyForSync and read by IsLaunched. The internal factory stores
        /// DateTime.MinValue when no date is given, so IsLaunched is false for such a daemon until
        /// its first sync.
        /// </summary>
        public DateTime LastActivityDate { get; private set; }
        public DateTime LastActivateDate { get; private set; }

        /// <summary>
        /// Null until the first call to Modify.
        /// </summary>
        public DateTime? Modified { get; private set; }

        public Owner CreatedBy { get; private set; }
        public Owner ModifiedBy { get; private set; }

        public string Version { get; private set; }

        /// <summary>
        /// Overwritten by ModifyForSync only when a non-null value is passed, whereas Version is
        /// replaced on every sync, even with null.
        /// </summary>
        public string FrontVersion { get; private set; }

        /// <summary>
        /// All device arrays are replaced whole on each sync, and a null argument is stored as
        /// null, not as an empty array.
        /// </summary>
        public KioskDevice[] CameraDevices { get; private set; }
        public KioskDevice[] MicrophoneDevices { get; private set; }
        public KioskDevice[] SpeakerDevices { get; private set; }

        public KioskEquipmentCheckStatus KioskEquipmentCheckStatus { get; private set; }

        /// <summary>
        /// Grace period added to three heartbeat intervals in IsLaunched.
        /// </summary>
        private static readonly TimeSpan AdditionalTimeForIsLaunchedCheck = TimeSpan.FromMinutes(2);
        /// <summary>
        /// Expected interval between syncs; IsLaunched tolerates three missed intervals plus the
        /// grace period.
        /// </summary>
        public static readonly TimeSpan KioskHeartbeatRate = TimeSpan.FromMinutes(5);

        public KioskDaemonStatus Status { get; private set; }

        /// <summary>
        /// True when the last sync is newer than 3 × 5 + 2 = 17 minutes before the current UTC
        /// time. A sync 16 minutes ago counts as launched, while one exactly 17 or more minutes ago
        /// does not, because the comparison is strict.
        /// </summary>
        public bool IsLaunched()
        {
            return LastActivityDate > DateTime.UtcNow.Subtract(KioskHeartbeatRate * 3 + AdditionalTimeForIsLaunchedCheck);
        }

        public KioskConferenceStatus ConferenceStatus { get; set; }

        /// <summary>
        /// Set at creation, and changed by Modify only when a non-null value is passed; the public
        /// setter can also change it directly.
        /// </summary>
        public bool IgnoreMassUpdate { get; set; }

        public KioskScreenDevice[] ScreenDevices { get; private set; }

        public int Priority
        {
            // Computed from Status on every read: Inactive gives 10, Active 20, Blocked 30,
            // NotActivated 40 and any other value 100.
            get => Status switch
            {
                KioskDaemonStatus.Inactive => 10,
                KioskDaemonStatus.Active => 20,
                KioskDaemonStatus.Blocked => 30,
                KioskDaemonStatus.NotActivated => 40,
                _ => 100
            };
            // Assignments through this empty setter are discarded, so the value always follows the
            // current Status.
            private set { }
        }

        public string GroupKey { get; set; }

        /// <summary>
        /// Replaces title, description, mailbox and configuration as given, including with null. It
        /// also records the owner and stamps Modified with UtcNow. IgnoreMassUpdate is left
        /// unchanged when the argument is null.
        /// </summary>
        public void Modify(Owner owner, string title, string description, string calendarMailbox, KioskConfiguration configuration, bool? ignoreMassUpdate)
        {
            ModifiedBy = owner;
            Title = title;
            Description = description;
            CalendarMailbox = calendarMailbox;
            Configuration = configuration;
            Modified = DateTime.UtcNow;
            if (ignoreMassUpdate != null)
                IgnoreMassUpdate = ignoreMassUpdate.Value;
        }

        /// <summary>
        /// Applies a machine report. Name, version and all four device lists are overwritten as
        /// given and LastActivityDate is stamped with UtcNow, while FrontVersion and Status change
        /// only for non-null arguments.
        /// </summary>
        public void ModifyForSync(string machineName,
                                  string version,
                                  KioskDevice[] cameraDevices,
                                  KioskDevice[] microphoneDevices,
                                  KioskDevice[] speakerDevices,
                                  KioskScreenDevice[] screenDevices,
                                  string frontVersion,
                                  KioskDaemonStatus? status = null)
        {
            MachineName = machineName;
            Version = version;
            CameraDevices = cameraDevices;
            MicrophoneDevices = microphoneDevices;
            SpeakerDevices = speakerDevices;
            ScreenDevices = screenDevices;
            LastActivityDate = DateTime.UtcNow;
            if (frontVersion != null)
                FrontVersion = frontVersion;
            if (status != null)
                Status = status.Value;
        }

        public void ModifyConferenceStatus(KioskConferenceStatus conferenceStatus)
        {
            ConferenceStatus = conferenceStatus;
        }

        public void ModifyEquipmentCheckStatus(KioskEquipmentCheckStatus status)
        {
            KioskEquipmentCheckStatus = status;
        }

        /// <summary>
        /// Replaces the whole list; passing null leaves StatusNotificationUnits null.
        /// </summary>
        public void ModifyStatusNotificationEmails(List<KioskNotificationUnit> notificationUnits)
        {
            StatusNotificationUnits = notificationUnits;
        }

        public void ModifyActivityStatus(KioskDaemonStatus status)
        {
            Status = status;
        }

        /// <summary>
        /// Stores the given date as is, unlike the other timestamps here, which take UtcNow.
        /// </summary>
        public void ModifyActivatedDate(DateTime date)
        {
            LastActivateDate = date;
        }

        /// <summary>
        /// Full public factory. It lowercases the key, so a null key throws NullReferenceException.
        /// It generates a fresh token and takes the notification units from the domain's kiosk
        /// features, or an empty list when the feature block or its list is null. Status defaults
        /// to NotActivated, and the temp key defaults to a new GUID.
        /// </summary>
        public static KioskDaemon Create(UserDomain domain,
                                         Owner owner,
                                         string key,
                                         string userId,
                                         string title,
                                         string description,
                                         string calendarMailbox,
                                         KioskConfiguration configuration,
                                         string tempKey = null,
                                         KioskDaemonStatus? status = null,
                                         string groupKey = null,
                                         bool ignoreMassUpdate = false)
        {
            return new KioskDaemon
                   {
                       DomainId = domain.Id,
                       CreatedBy = owner,
                       Key = key.ToLower(),
                       Token = GenerateToken(),
                       UserId = userId,
                       Title = title,
                       Description = description,
                       CalendarMailbox = calendarMailbox,
                       Configuration = configuration,
                       CreateDate = DateTime.UtcNow,
                       TempKey = tempKey ?? Guid.NewGuid().ToString(),
                       StatusNotificationUnits = domain.Features.Kiosk?.StatusNotificationUnits ?? [],
                       Status = status ?? KioskDaemonStatus.NotActivated,
                       GroupKey = groupKey,
                       IgnoreMassUpdate = ignoreMassUpdate,
                   };
        }

        /// <summary>
        /// Minimal factory that needs only a domain and a key. It sets no owner, user, title or
        /// configuration, and it always uses a new GUID temp key and NotActivated status.
        /// </summary>
        public static KioskDaemon Create(UserDomain domain, string key)
        {
            return new KioskDaemon
                   {
                       DomainId = domain.Id,
                       Key = key.ToLower(),
                       Token = GenerateToken(),
                       CreateDate = DateTime.UtcNow,
                       TempKey = Guid.NewGuid().ToString(),
                       Status = KioskDaemonStatus.NotActivated,
                   };
        }

        /// <summary>
        /// Replaces the token with a newly generated one, which GetToken then returns.
        /// </summary>
        public void UpdateToken()
        {
            Token = GenerateToken();
        }

        /// <summary>
        /// Internal factory that takes an explicit Id along with device and activity data. Unlike
        /// the public factories, it generates no Token, sets no CreatedBy and does not read
        /// notification units from the domain; they default to an empty list.
        /// </summary>
        internal static KioskDaemon Create(UserDomain domain,
                                           string key,
                                           string id,
                                           string userId,
                                           KioskConfiguration configuration,
                                           string machineName = null,
                                           string title = null,
                                           string description = null,
                                           string calendarMailbox = null,
                                           DateTime? createDate = null,
                                           string version = null,
                                           KioskDevice[] cameraDevices = null,
                                           KioskDevice[] microphoneDevices = null,
                                           KioskDevice[] speakerDevices = null,
                                           DateTime? lastActivityDate = null,
                                           string tempKey = null,
                                           List<KioskNotificationUnit> statusNotificationUnits = null,
                                           KioskDaemonStatus? status = default,
                                           string groupKey = null,
                                           KioskScreenDevice[] screenDevices = null)
        {
            return new KioskDaemon
                   {
                       DomainId = domain.Id,
                       Key = key.ToLower(),
                       Id = id,
                       UserId = userId,
                       MachineName = machineName,
                       Title = title,
                       Description = description,
                       CalendarMailbox = calendarMailbox,
                       Configuration = configuration,
                       CreateDate = createDate ?? DateTime.UtcNow,
                       Version = version,
                       CameraDevices = cameraDevices,
                       MicrophoneDevices = microphoneDevices,
                       SpeakerDevices = speakerDevices,
                       LastActivityDate = lastActivityDate ?? default,
                       TempKey = tempKey ?? Guid.NewGuid().ToString(),
                       StatusNotificationUnits = statusNotificationUnits ?? [],
                       Status = status ?? KioskDaemonStatus.NotActivated,
                       GroupKey = groupKey,
                       ScreenDevices = screenDevices
                   };
        }

        /// <summary>
        /// Shared by both public factories and by UpdateToken, and passes 30 to
        /// IdGenerator.Generate.
        /// </summary>
        private static string GenerateToken()
        {
            return IdGenerator.Generate(30);
        }
    }
}

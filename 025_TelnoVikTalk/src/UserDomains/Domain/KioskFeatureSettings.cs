/*
 * Kiosk feature settings. Besides the two base flags they hold a kiosk count limit, two status
 * notification flags with a list of KioskNotificationUnit entries, and four further flags. Create
 * fills omitted arguments with fixed fallbacks, CreateDefault builds those same fallback values
 * directly, and SystemModify overwrites every field from another kiosk instance.
 */
using System.Collections.Generic;

namespace TelnoVik.Talk.UserDomains.Domain
{
    public class KioskFeatureSettings : FeatureSettings
    {
        /// <summary>
        /// The list reference is stored as given, with no copy and no null check; Create and
        /// CreateDefault always pass a non-null list.
        /// </summary>
        internal KioskFeatureSettings(bool available, bool enabled, int maxKioskCount, bool sendActiveNotification, bool sendInactiveNotification, List<KioskNotificationUnit> statusNotificationUnits, bool groupsEnabled, bool redesignEnabled, bool keepKioskToken, bool useShortHeartbeatRate)
            : base(available, enabled)
        {
            MaxKioskCount = maxKioskCount;
            SendActiveNotification = sendActiveNotification;
            SendInactiveNotification = sendInactiveNotification;
            StatusNotificationUnits = statusNotificationUnits;
            GroupsEnabled = groupsEnabled;
            RedesignEnabled = redesignEnabled;
            KeepKioskToken = keepKioskToken;
            UseShortHeartbeatRate = useShortHeartbeatRate;
        }

        public int MaxKioskCount { get; private set; }

        public bool SendActiveNotification { get; private set; }

        public bool SendInactiveNotification { get; private set; }

        public List<KioskNotificationUnit> StatusNotificationUnits { get; private set; }

        public bool GroupsEnabled { get; private set; }

        public bool RedesignEnabled { get; private set; }

        public bool KeepKioskToken { get; private set; }

        public bool UseShortHeartbeatRate { get; private set; }

        /// <summary>
        /// The explicit cast throws InvalidCastException when settings is a different
        /// FeatureSettings subtype, before any field changes. The list is shared rather than
        /// copied, so afterwards both objects hold the same StatusNotificationUnits and adding to
        /// one shows in the other. base.SystemModify runs last and copies Available and Enabled.
        /// </summary>
        public override void SystemModify(FeatureSettings settings)
        {
            var kioskSettings = (KioskFeatureSettings)settings;
            MaxKioskCount = kioskSettings.MaxKioskCount;
            SendActiveNotification = kioskSettings.SendActiveNotification;
            SendInactiveNotification = kioskSettings.SendInactiveNotification;
            StatusNotificationUnits = kioskSettings.StatusNotificationUnits;
            GroupsEnabled = kioskSettings.GroupsEnabled;
            RedesignEnabled = kioskSettings.RedesignEnabled;
            KeepKioskToken = kioskSettings.KeepKioskToken;
            UseShortHeartbeatRate = kioskSettings.UseShortHeartbeatRate;
            base.SystemModify(settings);
        }

        /// <summary>
        /// Null fallbacks: a null count becomes 1, null notification flags become false, and a null
        /// list becomes a new empty list. So Create(true, true, null) carries the same values as
        /// CreateDefault().
        /// </summary>
        public static KioskFeatureSettings Create(bool available, bool enabled, int? maxKioskCount, bool? sendActiveNotification = null, bool? sendInactiveNotification = null, List<KioskNotificationUnit>? statusNotificationUnits = null, bool groupsEnabled = false, bool redesignEnabled = false, bool keepKioskToken = false, bool useShortHeartbeatRate = false)
        {
            return new KioskFeatureSettings(
                available,
                enabled,
                maxKioskCount ?? 1,
                sendActiveNotification ?? false,
                sendInactiveNotification ?? false,
                statusNotificationUnits ?? new List<KioskNotificationUnit>(),
                groupsEnabled,
                redesignEnabled,
                keepKioskToken,
                useShortHeartbeatRate);
        }

        /// <summary>
        /// No range check is made, so zero or negative counts are stored as given.
        /// </summary>
        public void SetMaxKioskCount(int maxKioskCount)
        {
            MaxKioskCount = maxKioskCount;
        }

        public static KioskFeatureSettings CreateDefault()
        {
            return new KioskFeatureSettings(
                true,
                true,
                1,
                false,
                false,
                new List<KioskNotificationUnit>(),
                false,
                false,
                false,
                false);
        }
    }
}

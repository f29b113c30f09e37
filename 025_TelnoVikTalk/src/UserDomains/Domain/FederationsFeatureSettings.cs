/*
 * Federation feature settings with an access level and an optional notification flag; the
 * constructor is private, so instances come only from Create. CreateDefault gives unavailable,
 * disabled and AcceptOnly, and DisabledStatusChangeNotifications starts null. SystemModify is
 * inherited unchanged, so it copies Available and Enabled but leaves AccessLevel as it was.
 */
namespace TelnoVik.Talk.UserDomains.Domain
{
    public class FederationsFeatureSettings : FeatureSettings
    {
        private FederationsFeatureSettings(bool available, bool enabled, FederationsAccessLevel accessLevel)
            : base(available, enabled)
        {
            AccessLevel = accessLevel;
        }

        public FederationsAccessLevel AccessLevel { get; set; }

        public bool? DisabledStatusChangeNotifications { get; set; }

        public static FederationsFeatureSettings Create(
            bool available,
            bool enabled,
            FederationsAccessLevel accessLevel = FederationsAccessLevel.AcceptOnly)
        {
            return new FederationsFeatureSettings(available, enabled, accessLevel);
        }

        public static FederationsFeatureSettings CreateDefault()
        {
            return Create(false, false);
        }
    }
}

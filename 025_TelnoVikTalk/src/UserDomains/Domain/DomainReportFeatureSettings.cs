/*
 * Domain report feature flags with no extra settings. CreateDefault starts available and enabled,
 * and because the constructor is internal, Create and CreateDefault are the ways in from other
 * assemblies.
 */
namespace TelnoVik.Talk.UserDomains.Domain
{
    public class DomainReportFeatureSettings : FeatureSettings
    {
        internal DomainReportFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        public static DomainReportFeatureSettings CreateDefault()
        {
            return new DomainReportFeatureSettings(true, true);
        }

        public static DomainReportFeatureSettings Create(bool available, bool enabled)
        {
            return new DomainReportFeatureSettings(available, enabled);
        }
    }
}

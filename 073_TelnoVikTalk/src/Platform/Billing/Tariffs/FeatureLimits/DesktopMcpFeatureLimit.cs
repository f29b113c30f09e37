/*
 * Feature limit for the desktop MCP feature, which is off by default; a flag can also be passed to
 * the base.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits
{
    public class DesktopMcpFeatureLimit : FeatureLimit, IFeatureLimit<DesktopMcpFeatureLimit>
    {
        /// <summary>
        /// Leaves availability to the base class's parameterless constructor.
        /// </summary>
        public DesktopMcpFeatureLimit()
        {
        }

        public DesktopMcpFeatureLimit(bool available)
            : base(available)
        {
        }

        public static DesktopMcpFeatureLimit CreateDefault()
        {
            return new DesktopMcpFeatureLimit(false);
        }
    }
}

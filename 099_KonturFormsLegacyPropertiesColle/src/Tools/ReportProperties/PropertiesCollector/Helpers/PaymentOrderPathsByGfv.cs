using System.Collections.Generic;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers
{
    /// <summary>
    /// The paths of the payment data of the forms that return payment properties, by form version
    /// (gfv). A form missing here collects no payment order.
    /// </summary>
    public static class PaymentOrderPathsByGfv
    {
        private static readonly Dictionary<int, Paths> pathsByGfv = new Dictionary<int, Paths>();

        public static void Register(int gfv, Paths paths)
        {
            pathsByGfv[gfv] = paths;
        }

        public static Paths FindByGfv(int gfv)
        {
            return pathsByGfv.TryGetValue(gfv, out var paths) ? paths : null;
        }
    }
}

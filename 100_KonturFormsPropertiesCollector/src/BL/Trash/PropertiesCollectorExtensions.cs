/*
 * Adds an Adapt extension that wraps a legacy collector in a PropertiesCollectorAdapter with one
 * fluent call, as PropertiesCollectorFactory does in legacy mode.
 */
using Kontur.Forms.PropertiesCollector.Common;
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector;

namespace Kontur.Forms.PropertiesCollector.BL.Trash
{
    internal static class PropertiesCollectorExtensions
    {
        public static IPropertiesCollector Adapt(this IHlPropertiesCollector hlPropertiesCollector)
        {
            return new PropertiesCollectorAdapter(hlPropertiesCollector);
        }
    }
}

using System.Collections.Specialized;
using System.IO;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
    /// <summary>
    /// A legacy collector of report properties: reads a report file in the presentation it serves.
    /// </summary>
    public interface IHlPropertiesCollector
    {
        LegacyPresentationType Type { get; }
        NameValueCollection GetProperties(Stream file);
    }
}

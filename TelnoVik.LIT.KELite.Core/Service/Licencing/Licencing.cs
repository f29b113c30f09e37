// TelnoVik.LIT.KELite.Core.Service.Licencing: the program's licence as the reporting service tells it in the opportunities
// of the accounts: what the main window's title says of it and which licensed features it turns on.
using System.Collections.Generic;

namespace TelnoVik.LIT.KELite.Core.Service.Licencing
{
    /// <summary>The features that work only under a licence that names them.</summary>
    public enum LicencedFeature
    {
        /// <summary>Exporting the documents of auto-processed docflows.</summary>
        AutoExport,
        /// <summary>Sending tax reports found in the watched folders by itself.</summary>
        AutoFns,
        /// <summary>Sending information-service (ION) requests by itself.</summary>
        AutoIon
    }

    public interface ILicenceInfo
    {
        /// <summary>What the main window's title says of the licence.</summary>
        string MainWindowTitlePostFix { get; }

        /// <summary>The features the licence turns on; none when the licence is refused.</summary>
        ICollection<LicencedFeature> LicencedFeatures { get; }
    }

    public interface ILicenceInfoProvider
    {
        ILicenceInfo GetLicenceInfo();
    }
}

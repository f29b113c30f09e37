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

namespace TelnoVik.LIT.KELite.Core.Service.Licencing
{
    using System;
    using System.Linq;
    using TelnoVik.LIT.KELite.Core.Data;
    using TelnoVik.LIT.KELite.Core.Service.DatabaseService;
    using TelnoVik.LIT.KELite.Core.Service.KELiteApi.Opportunities;
    using TelnoVik.LIT.KELite.Core.Settings;
    using TelnoVik.LIT.KELite.Core.Utility;
    using TelnoVik.LIT.KELite.Updater;

    public class LicenceInfo : ILicenceInfo
    {
        public LicenceInfo(string mainWindowTitlePostFix, ICollection<LicencedFeature> licencedFeatures)
        {
            MainWindowTitlePostFix = mainWindowTitlePostFix ?? throw new ArgumentNullException(nameof(mainWindowTitlePostFix));
            LicencedFeatures = licencedFeatures ?? throw new ArgumentNullException(nameof(licencedFeatures));
        }

        public string MainWindowTitlePostFix { get; }
        public ICollection<LicencedFeature> LicencedFeatures { get; }
    }

    /// <summary>
    /// The licence the service gives the active accounts (their opportunities "KELiteLicence" and "KELiteLicencedFeatures"):
    /// a licence it refuses, or none, turns no feature on. Before the start has prepared the database (a first start)
    /// there are no accounts and so no licence.
    /// </summary>
    public class LicenceInfoProvider : ILicenceInfoProvider
    {
        private const string refused = "refused";
        private readonly IAccountUtility accountUtility;
        private readonly IOpportunitiesProvider opportunitiesProvider;
        private readonly IKELiteCoreSettingsProvider settingsProvider;

        public LicenceInfoProvider(IAccountUtility accountUtility, IOpportunitiesProvider opportunitiesProvider, IKELiteCoreSettingsProvider settingsProvider)
        {
            this.accountUtility = accountUtility ?? throw new ArgumentNullException(nameof(accountUtility));
            this.opportunitiesProvider = opportunitiesProvider ?? throw new ArgumentNullException(nameof(opportunitiesProvider));
            this.settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
        }

        public ILicenceInfo GetLicenceInfo()
        {
            var sqlService = new DbServiceFactory().CreateSqlService(settingsProvider.Settings.MsSqlDbSetting);
            var prepared = sqlService.HasDatabase() && new DbUpdatesLogic(sqlService).FindDbVersion() != null;
            var licences = (prepared ? accountUtility.GetActiveAccounts() : new IAccount[0]).Select(opportunitiesProvider.GetOrEmpty)
                                         .Where(opportunities => opportunities.Licence != null && !string.Equals(opportunities.Licence, refused, StringComparison.OrdinalIgnoreCase))
                                         .ToList();
            if (licences.Count == 0)
                return new LicenceInfo("(без лицензии)", new LicencedFeature[0]);
            var features = licences.SelectMany(opportunities => opportunities.LicencedFeatures)
                                   .Select(name => Enum.TryParse(name, true, out LicencedFeature feature) ? feature : (LicencedFeature?)null)
                                   .Where(feature => feature != null).Select(feature => feature.Value).Distinct().ToList();
            return new LicenceInfo("(лицензия: " + string.Join(", ", licences.Select(opportunities => opportunities.Licence).Distinct()) + ")", features);
        }
    }
}

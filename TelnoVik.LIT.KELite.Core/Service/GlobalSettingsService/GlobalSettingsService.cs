// TelnoVik.LIT.KELite.Core.Service.GlobalSettingsService: the core settings that hold for all accounts and that the
// reporting service sets through the accounts' opportunities.
using System;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi.Opportunities;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Core.Utility;

namespace TelnoVik.LIT.KELite.Core.Service.GlobalSettingsService
{
    public interface IGlobalSettingsService
    {
        /// <summary>Reads the settings again from the active accounts' opportunities; saves them when they changed.</summary>
        void Update();
    }

    public class GlobalSettingsService : IGlobalSettingsService
    {
        private readonly IKELiteCoreSettingsProvider settingsProvider;
        private readonly IAccountUtility accountUtility;
        private readonly IOpportunitiesProvider opportunitiesProvider;

        public GlobalSettingsService(IKELiteCoreSettingsProvider settingsProvider, IAccountUtility accountUtility, IOpportunitiesProvider opportunitiesProvider)
        {
            this.settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
            this.accountUtility = accountUtility ?? throw new ArgumentNullException(nameof(accountUtility));
            this.opportunitiesProvider = opportunitiesProvider ?? throw new ArgumentNullException(nameof(opportunitiesProvider));
        }

        /// <summary>Documents kept only here may be deleted when one of the accounts may delete them.</summary>
        public void Update()
        {
            var allowToDeleteLocalDC = accountUtility.GetActiveAccounts().Any(account => opportunitiesProvider.GetOrEmpty(account).KELiteAllowToDeleteLocalDC);
            if (settingsProvider.Settings.KELiteAllowToDeleteLocalDC == allowToDeleteLocalDC)
                return;
            settingsProvider.Settings.KELiteAllowToDeleteLocalDC = allowToDeleteLocalDC;
            settingsProvider.Save();
        }
    }
}

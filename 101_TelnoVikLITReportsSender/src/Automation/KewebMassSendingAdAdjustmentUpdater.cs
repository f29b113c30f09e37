/*
 * Recomputes the ShowKewebMassSendingAd flag in the reports sender settings from the opportunities
 * of server accounts. The flag becomes true if any account with non-empty portal user, abonent and
 * user ids has that opportunity, and false if none has it. It stays unchanged when cancellation is
 * requested mid-scan. TryUpdate writes the result and saves the settings; on any exception it logs
 * the error and puts the previous value back into the in-memory settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using JetBrains.Annotations;

using log4net;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi.Opportunities;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;

namespace TelnoVik.LIT.ReportsSender.Automation
{
    public class KewebMassSendingAdAdjustmentUpdater : IKewebMassSendingAdAdjustmentUpdater
    {
        /// <summary>
        /// Evaluated lazily: each enumeration calls GetAccounts again and drops accounts missing
        /// any of the three ids.
        /// </summary>
        private IEnumerable<IAccount> Accounts => ((IEnumerable<IAccount>)accountUtility
                                                  .GetAccounts())
                                                  .Where(x => ((IServerAccount)x).PortalUserId != Guid.Empty)
                                                  .Where(x => ((IServerAccount)x).AbonentId != Guid.Empty)
                                                  .Where(x => ((IServerAccount)x).UserId != Guid.Empty);

        public KewebMassSendingAdAdjustmentUpdater([NotNull] IAccountUtility accountUtility,
                                                   [NotNull] IOpportunitiesProvider opportunitiesProvider,
                                                   [NotNull] IReportsSenderSettingsProvider reportsSenderSettingsProvider,
                                                   [NotNull] ILog log)
        {
            this.accountUtility = accountUtility ?? throw new ArgumentNullException(nameof(accountUtility));
            this.opportunitiesProvider = opportunitiesProvider ?? throw new ArgumentNullException(nameof(opportunitiesProvider));
            this.reportsSenderSettingsProvider = reportsSenderSettingsProvider ?? throw new ArgumentNullException(nameof(reportsSenderSettingsProvider));
            this.log = log ?? throw new ArgumentNullException(nameof(log));
        }

        public void TryUpdate(CancellationToken token)
        {
            // Kept so the catch block can put it back.
            var currentSettingValue = reportsSenderSettingsProvider.Settings.ShowKewebMassSendingAd;
            try
            {
                log.Debug("Trying to update ShowKewebMassSendingAd setting");

                reportsSenderSettingsProvider.Settings.ShowKewebMassSendingAd = GetNewSettingValue(token, currentSettingValue);
                reportsSenderSettingsProvider.Save();

                log.Debug($"ShowKewebMassSendingAd setting has been updated and now has value '{GetNewSettingValue(token, currentSettingValue)}'");
            }
            catch (Exception ex)
            {
                log.Error("Error while trying to update ShowKewebMassSendingAd setting", ex);
                // Restores only the in-memory value; Save is not called again here.
                reportsSenderSettingsProvider.Settings.ShowKewebMassSendingAd = currentSettingValue;
            }
        }

        /// <summary>
        /// Stops at the first account with the opportunity. Example: for accounts A without it and
        /// B with it, returns true after checking B. With no qualifying accounts it returns false,
        /// and if cancelled before reaching B it returns currentSettingValue.
        /// </summary>
        private bool GetNewSettingValue(CancellationToken token, bool currentSettingValue)
        {
            foreach (var account in Accounts)
            {
                if (token.IsCancellationRequested)
                {
                    log.Debug("Cancelled");
                    return currentSettingValue;
                }

                if (opportunitiesProvider.GetOrEmpty(account).ShowKewebMassSendingAd)
                    return true;
            }
            return false;
        }

#region private

        private readonly IAccountUtility accountUtility;
        private readonly IOpportunitiesProvider opportunitiesProvider;
        private readonly IReportsSenderSettingsProvider reportsSenderSettingsProvider;
        private readonly ILog log;

#endregion
    }
}

/*
 * Recomputes the KELiteAllowToDeleteLocalDC setting from the opportunities of the server accounts
 * and saves it. TryUpdate is the entry point, and GetNewSettingValue walks the filtered Accounts
 * sequence, stopping at the first account whose opportunities allow deleting local DCs. Failures
 * are logged rather than thrown, and the in-memory setting is put back to its prior value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using JetBrains.Annotations;

using log4net;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi.Opportunities;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Core.Utility;

namespace TelnoVik.LIT.ReportsSender.Automation
{
    public class DCAdjustmentsUpdater : IDCAdjustmentsUpdater
    {
        public DCAdjustmentsUpdater([NotNull] IAccountUtility accountUtility,
                                    [NotNull] IOpportunitiesProvider opportunitiesProvider,
                                    [NotNull] IKELiteCoreSettingsProvider keLiteCoreSettingsProvider,
                                    [NotNull] ILog log)
        {
            this.accountUtility = accountUtility ?? throw new ArgumentNullException(nameof(accountUtility));
            this.opportunitiesProvider = opportunitiesProvider ?? throw new ArgumentNullException(nameof(opportunitiesProvider));
            this.keLiteCoreSettingsProvider = keLiteCoreSettingsProvider ?? throw new ArgumentNullException(nameof(keLiteCoreSettingsProvider));
            this.log = log ?? throw new ArgumentNullException(nameof(log));
        }

        public void TryUpdate(CancellationToken token)
        {
            // Kept so that both cancellation and failure fall back to the value in effect before
            // this run.
            var currentSettingValue = keLiteCoreSettingsProvider.Settings.KELiteAllowToDeleteLocalDC;
            try
            {
                log.Debug("Trying to update KELiteAllowToDeleteLocalDC setting");
                keLiteCoreSettingsProvider.Settings.KELiteAllowToDeleteLocalDC = GetNewSettingValue(token, currentSettingValue);
                keLiteCoreSettingsProvider.Save();
                // The logged value comes from a second call to GetNewSettingValue, which walks the
                // accounts again.
                log.Debug($"KELiteAllowToDeleteLocalDC setting has been updated and now has value '{GetNewSettingValue(token, currentSettingValue)}'");
            }
            catch (Exception e)
            {
                log.Error("Error while trying to update KELiteAllowToDeleteLocalDC setting", e);
                // If GetNewSettingValue threw, the setting was never changed and this does
                // nothing; if Save threw, this restores only the in-memory value and nothing is
                // saved.
                keLiteCoreSettingsProvider.Settings.KELiteAllowToDeleteLocalDC = currentSettingValue;
            }
        }

        /// <summary>
        /// Returns true as soon as any account allows it, and false if none do or there are no
        /// accounts. Example: with accounts A (false), B (true) and C, it returns true after B and
        /// C is never queried. On cancellation the current value comes back, so the setting stays
        /// as it was.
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

                if (opportunitiesProvider.GetOrEmpty(account).KELiteAllowToDeleteLocalDC)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Re-evaluated on each enumeration; only server accounts with a non-empty PortalUserId,
        /// AbonentId and UserId are considered, and other account types are dropped.
        /// </summary>
        private IEnumerable<IAccount> Accounts => accountUtility.GetAccounts()
                                                                .OfType<IServerAccount>()
                                                                .Where(x => x.PortalUserId != Guid.Empty)
                                                                .Where(x => x.AbonentId != Guid.Empty)
                                                                .Where(x => x.UserId != Guid.Empty);

        private readonly IAccountUtility accountUtility;
        private readonly IOpportunitiesProvider opportunitiesProvider;
        private readonly IKELiteCoreSettingsProvider keLiteCoreSettingsProvider;
        private readonly ILog log;
    }
}

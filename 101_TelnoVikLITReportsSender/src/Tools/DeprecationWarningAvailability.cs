/*
 * Reports two flags: whether any active account has an end-of-support notification (warning), and
 * whether any has abonent API requests switched off (error). Both are read from the opportunities
 * provider. Each flag is computed lazily on first query and then cached, so this instance never
 * sees later changes to accounts or opportunities.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi.Opportunities;
using TelnoVik.LIT.KELite.Core.Utility;

namespace TelnoVik.LIT.ReportsSender.Tools
{
    public class DeprecationWarningAvailability : IDeprecationWarningAvailability
    {
        public DeprecationWarningAvailability(
            [NotNull] IOpportunitiesProvider opportunitiesProvider,
            [NotNull] IAccountUtility accountUtility)
        {
            // Arguments are checked eagerly; otherwise the lazy factories would fail only on first
            // use.
            if (opportunitiesProvider == null)
                throw new ArgumentNullException(nameof(opportunitiesProvider));
            if (accountUtility == null)
                throw new ArgumentNullException(nameof(accountUtility));
            isWarning = new Lazy<bool>(() => accountUtility.GetActiveAccounts()
                .Any(acc => opportunitiesProvider.GetOrEmpty(acc).KeLiteEndOfSupportNotification));
            isError = new Lazy<bool>(() => accountUtility.GetActiveAccounts()
                .Any(acc => opportunitiesProvider.GetOrEmpty(acc).KeLiteAbonentApiRequestsOff));
        }
        
        public bool IsWarning()
        {
            return isWarning.Value;
        }

        public bool IsError()
        {
            return isError.Value;
        }

        private readonly Lazy<bool> isWarning;
        private readonly Lazy<bool> isError;
    }
}

/*
 * Builds support-page actions for a given parent form. The constructor takes the seven services an
 * action needs, rejects any null with ArgumentNullException, and keeps them in read-only fields.
 * Each Create call then passes them, together with the form, into a new OpenSupportPageAction.
 * Because the checks happen here, every action built this way receives non-null services.
 */
using System;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Service;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.ReportsSender.Support.Metrics;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Support
{
    public class OpenSupportPageActionFactory : IOpenSupportPageActionFactory
    {
        public OpenSupportPageActionFactory([NotNull] IEmbargoDetector embargoDetector,
                                            [NotNull] IZippedLogsProvider zippedLogsProvider,
                                            [NotNull] IKELiteApiClientWithoutAuthenticationProvider keLiteApiClientProvider,
                                            [NotNull] IUserEnvironment userEnvironment,
                                            [NotNull] IAccountUtility accountUtility,
                                            [NotNull] IBrowser browser,
                                            [NotNull] ISupportMetricsSender supportMetricsSender)
        {
            // Checks run in parameter order, so when several arguments are null the exception
            // names the first of them.
            this.embargoDetector = embargoDetector ?? throw new ArgumentNullException(nameof(embargoDetector));
            this.zippedLogsProvider = zippedLogsProvider ?? throw new ArgumentNullException(nameof(zippedLogsProvider));
            this.keLiteApiClientProvider = keLiteApiClientProvider ?? throw new ArgumentNullException(nameof(keLiteApiClientProvider));
            this.userEnvironment = userEnvironment ?? throw new ArgumentNullException(nameof(userEnvironment));
            this.accountUtility = accountUtility ?? throw new ArgumentNullException(nameof(accountUtility));
            this.browser = browser ?? throw new ArgumentNullException(nameof(browser));
            this.supportMetricsSender = supportMetricsSender ?? throw new ArgumentNullException(nameof(supportMetricsSender));
        }

        /// <summary>
        /// Each call returns a new action bound to the given form; a null form throws
        /// ArgumentNullException before anything is constructed.
        /// </summary>
        public OpenSupportPageAction Create(Form parentForm)
        {
            if(parentForm == null)
            {
                throw new ArgumentNullException(nameof(parentForm));
            }
            return new OpenSupportPageAction(parentForm, embargoDetector, zippedLogsProvider, keLiteApiClientProvider, userEnvironment, accountUtility, browser, supportMetricsSender);
        }

        /// <summary>
        /// Held for the factory's lifetime and reused unchanged by every Create call.
        /// </summary>
        private readonly IEmbargoDetector embargoDetector;
        private readonly IZippedLogsProvider zippedLogsProvider;
        private readonly IKELiteApiClientWithoutAuthenticationProvider keLiteApiClientProvider;
        private readonly IUserEnvironment userEnvironment;
        private readonly IAccountUtility accountUtility;
        private readonly IBrowser browser;
        private readonly ISupportMetricsSender supportMetricsSender;
    }
}

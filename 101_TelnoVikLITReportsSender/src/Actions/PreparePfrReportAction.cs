/*
 * Opens a browser page for preparing a PFR report and then records a metric for that use. The link
 * is built from the core's active accounts. Opening goes through TryOpen and the metric goes
 * through TrySubmit, so the action has no branch on either outcome. This constructor uses a base
 * overload that takes no descriptive text and no document type.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.ReportsSender.Data;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.ReportsSender.Metrics.DCs.PFR;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    internal class PreparePfrReportAction : MainFormAction
    {
        public PreparePfrReportAction(ReportSenderCore reportSenderCore, IPfrLinksGenerator pfrLinksGenerator, IEmbargoDetector embargoDetector, 
                                      [NotNull] IPFRMetricsSender metricsSender, [NotNull] IBrowser browser) 
            : base("Подготовить отчет", 
                   "Подготовить отчет",
                   false,
                   embargoDetector)
        {
            this.reportSenderCore = reportSenderCore;
            this.pfrLinksGenerator = pfrLinksGenerator;
            this.metricsSender = metricsSender ?? throw new System.ArgumentNullException("metricsSender");
            this.browser = browser ?? throw new System.ArgumentNullException("browser");
        }

        protected override void ExecuteInternal()
        {
            var activeAccounts = reportSenderCore.GetActiveAccounts();
            // The return value of TryOpen is not inspected, so the metric below is submitted
            // whether or not the page opened.
            browser.TryOpen(pfrLinksGenerator.GetPrepareReportLink(activeAccounts));
            metricsSender.TrySubmitPreparePfrReportMetrics();
        }

        private readonly ReportSenderCore reportSenderCore;
        private readonly IPfrLinksGenerator pfrLinksGenerator;
        private readonly IPFRMetricsSender metricsSender;
        private readonly IBrowser browser;
    }
}

/*
 * Base for FNS start commands that hold a list of report ids. Execute resolves each id through the
 * core, drops ids with no report, and hands the rest to the subclass's Process.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data.MNSReport;
using TelnoVik.LIT.ReportsSender.Data;

namespace TelnoVik.LIT.ReportsSender.StartCommands.Fns
{
    public abstract class FnsCommand : StartCommand
    {
        private readonly Guid[] dcIds;

        protected abstract void Process(IReportSenderCoreForSimpleIntegration reportSenderCore, MNSReportDC[] mnsReportDC);

        protected FnsCommand(Guid[] anDcIds)
        {
            dcIds = anDcIds;

        }

        public override void Execute([NotNull] IReportSenderCoreForSimpleIntegration reportSenderCore)

        {
            // Sized for the best case, where every id resolves.
            var reports = new List<MNSReportDC>(dcIds.Length);
            // Unknown ids are skipped without notice; three ids with one unknown give Process two
            // reports, and none found gives an empty array.
            foreach (var anDcId in dcIds)
            {
                var report = reportSenderCore.FindFnsReportDC(anDcId);
                if (report != null)
                    reports.Add(report);
            }
            var mnsReportDCs = reports.ToArray();
            Process(reportSenderCore, mnsReportDCs);
        }
    }
}

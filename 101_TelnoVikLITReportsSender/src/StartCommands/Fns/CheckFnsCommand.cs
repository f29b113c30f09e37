/*
 * FNS start command that asks the core to check the resolved report DCs.
 */
using System;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.MNSReport;
using TelnoVik.LIT.ReportsSender.Data;

namespace TelnoVik.LIT.ReportsSender.StartCommands.Fns
{
    public class CheckFnsCommand : FnsCommand
    {
        public CheckFnsCommand(Guid[] anDcIds) : base(anDcIds)
        {
        }

        protected override void Process(IReportSenderCoreForSimpleIntegration reportSenderCore, MNSReportDC[] mnsReportDCs)
        {
            // The array may be empty if no id was found; it is passed on unchanged.
            reportSenderCore.Check(DCType.Fns, mnsReportDCs, true);
        }
    }
}

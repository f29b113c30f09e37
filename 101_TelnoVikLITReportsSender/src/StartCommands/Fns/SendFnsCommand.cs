/*
 * FNS start command that asks the core to send the resolved report DCs.
 */
using System;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.MNSReport;
using TelnoVik.LIT.ReportsSender.Data;

namespace TelnoVik.LIT.ReportsSender.StartCommands.Fns
{
    public class SendFnsCommand : FnsCommand
    {
        public SendFnsCommand(Guid[] anDcIds) : base(anDcIds)
        {
        }

        protected override void Process(IReportSenderCoreForSimpleIntegration reportSenderCore, MNSReportDC[] mnsReportDCs)
        {
            // The array may be empty if no id was found; it is passed on unchanged.
            reportSenderCore.Send(DCType.Fns, mnsReportDCs, true, false);
        }
    }
}

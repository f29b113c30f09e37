/*
 * Base for commands run at startup against the report sender core. It derives from
 * MarshalByRefObject, so an instance can be called through a proxy across application domain
 * boundaries.
 */
using System;
using JetBrains.Annotations;
using TelnoVik.LIT.ReportsSender.Data;

namespace TelnoVik.LIT.ReportsSender.StartCommands
{
    public abstract class StartCommand : MarshalByRefObject
    {
        public abstract void Execute([NotNull] IReportSenderCoreForSimpleIntegration reportSenderCore);
    }
}

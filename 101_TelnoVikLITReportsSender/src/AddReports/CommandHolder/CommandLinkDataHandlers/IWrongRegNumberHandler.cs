/*
 * Same signature as the missing-organization handler, but for links about a wrong registration
 * number; all reference arguments are required.
 */
using System;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.ReportsSender.Gui.CommandListBox;

namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder.CommandLinkDataHandlers
{
    public interface IWrongRegNumberHandler
    {
        bool Handle([NotNull] CommandLinkData commandLinkData, [NotNull] IAddDCCommand addDcCommand, [NotNull] IAccount[] allAccounts, Guid eventId);
    }
}

/*
 * Turns an exception into command-list link data; both the exception and the result may be null.
 */
using System;
using JetBrains.Annotations;
using TelnoVik.LIT.ReportsSender.Gui.CommandListBox;

namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder.CommandLinkDataGenerators
{
    public interface ICommandLinkDataGenerator
    {
        [CanBeNull]
        CommandLinkData CreateExceptionLinkData([CanBeNull] Exception exception);
    }
}

/*
 * Types for reacting to command links shown for add-document commands. They cover the recognized
 * link actions, handler contracts that receive the link data, the command, all accounts and an
 * event id, and a selector that picks a report handler for a command.
 */
using System;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.ReportsSender.Gui.CommandListBox;

namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder
{
    public enum AddDocumentLinkDataAction
    {
        Unknown, // --- не используется для распознавания 
        OrganizationMissing,
        WrongRegistrationNumber,
    }

    public interface IAddDCCommandLinkActionHandler
	{
        bool Handle([NotNull] CommandLinkData commandLinkData, [NotNull] IAddDCCommand addDcCommand, [NotNull] IAccount[] allAccounts, Guid eventId);
	}

    public interface IAddReportCommandLinkActionHandler
    {
        bool Handle([NotNull] CommandLinkData commandLinkData, [NotNull] IAddDCCommand addDcCommand, [NotNull] IAccount[] allAccounts, Guid eventId);
    }

    public interface ICommandLinkActionHandlerSelector
    {
        /// <exception cref="InvalidOperationException">Для команды не нашелся подходящий обработчик</exception>
        [NotNull]
        IAddReportCommandLinkActionHandler SelectFor([NotNull] IAddDCCommand addDcCommand);
    }
}

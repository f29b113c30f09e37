/*
 * Wraps one add-DC command for the command list and tracks its AddDocumentCommandState. Callers
 * mark it executing, then executed with the exception that occurred, and read status flags and a
 * tooltip from it.
 */
using System;
using TelnoVik.LIT.ReportsSender.Gui.CommandListBox;

namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder
{
    public interface IAddDocumentCommandHolder : ICommandHolder, IToolTipProvider
    {
        IAddDCCommand Command { get; }
        AddDocumentCommandState CommandState { get; }
        void SetStateToExecuting();
        void SetStateToExecuted(Exception occuredException);
        Exception Exception { get; }
        bool HasWarningsOrErrors { get; }
        bool IsOKOrWarning { get; }
    }
}

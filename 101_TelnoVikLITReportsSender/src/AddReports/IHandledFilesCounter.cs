/*
 * Tracks handled files against the total, raises an event when the counter changes, and formats
 * progress text.
 */
using System;
using TelnoVik.LIT.ReportsSender.AddReports.CommandHolder;

namespace TelnoVik.LIT.ReportsSender.AddReports
{
    public interface IHandledFilesCounter
    {
        event Action OnCounterChanged;
        string GetCurrentProgressText();
        string GetProgressText(int filesCount);
        void IncreaseCounter(IAddDCCommand command, AddDocumentCommandState state);
        int TotalFilesCount { get; }
        int HandledFilesCount { get; }
    }
}

/*
 * Counts added documents by command state and raises an event when the summary information
 * changes.
 */
using System;
using TelnoVik.LIT.ReportsSender.AddReports.CommandHolder;

namespace TelnoVik.LIT.ReportsSender.AddReports
{
    public interface IHandledDocumentsCounter
    {
        event Action OnSummaryInformationChanged;
        void ChangeCounter(IAddDCCommand command, AddDocumentCommandState currentCommandState);
        string GetSummaryText();
    }
}

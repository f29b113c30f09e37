/*
 * Turns a printed form's status into the text shown in its status column. None gives an empty
 * string, the four PendingError statuses share one error text, and any value not listed gives
 * null.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

namespace TelnoVik.LIT.ReportsSender.Presentation
{
    public static class PrintedFormColumnDescriptor
    {
        public static string FindPrintStatus(PrintFormStatus printDocumentStatus)
        {
            switch (printDocumentStatus)
            {
            case PrintFormStatus.None:
                return "";
            case PrintFormStatus.Pending:
                return "Подготавливается";
            case PrintFormStatus.Ready:
                return "Готова";
            case PrintFormStatus.PendingErrorUnknown:
            case PrintFormStatus.PendingErrorTemporary:
            case PrintFormStatus.PendingErrorEmptyProtocol:
            case PrintFormStatus.PendingErrorEmptyRelations:
                return "Ошибка при подготовке";
            default:
                return null;
            }
        }
    }
}

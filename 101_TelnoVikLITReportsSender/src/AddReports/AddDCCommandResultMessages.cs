/*
 * Holds the user-facing Russian status texts shown after adding various kinds of documents,
 * grouped into success texts, warning or failure texts, and three defaults.
 */
namespace TelnoVik.LIT.ReportsSender.AddReports
{
    public class AddDCCommandResultMessages
    {
        public const string ReportWasAddedSuccessful = "Отчет успешно добавлен";
        public const string IonRequestWasAddedSuccessful = "Запрос успешно добавлен";
        public const string PfrButchWasAddedSuccessful = "Добавлено";
        public const string SubmissionWasAddedSuccessfully = "Представление успешно добавлено";
        public const string WarrantWasAddedForOrganization = "Добавлена для организации";

        public const string ReportWasAddedWithWarnings = "Отчет добавлен.";
        public const string DocumentWasNotAdded = "Документ не добавлен.";
        public const string IonRequestWasNotAdded = "Запрос не добавлен.";
        public const string PfrButchWasNotAdded = "Не добавлено.";
        public const string WarrantWasNotAdded = "Не добавлена.";

        /// <summary>
        /// The defaults reuse the report and document texts. Because these are const values, C#
        /// copies them into callers at compile time, so editing one means rebuilding any assembly
        /// that uses them.
        /// </summary>
        public const string SuccessfulAdditionDefaultMessage = ReportWasAddedSuccessful;
        public const string AdditionWithWarningsDefaultMessage = ReportWasAddedWithWarnings;
        public const string AdditionWithErrorsDefaultMessage = DocumentWasNotAdded;
    }
}

/*
 * Holds the string keys that identify the letter list columns, plus the default column layout. The
 * same keys are passed to CreateColumns in the list presentation and to ColumnSettings here, so a
 * key must be changed in both places at once.
 */
using TelnoVik.LIT.ReportsSender.Settings.ViewSettings;

namespace TelnoVik.LIT.ReportsSender.Presentation.LetterDCPresentation
{
    internal static class LettersColumns
    {
        public const string Status = "letterStatus";
        public const string HasAttachments = "letterHasAttachments";
        public const string Topic = "letterTopic";
        public const string Category = "letterCategory";

        public const string Receiver = "letterReceiver";
        public const string Sender = "letterSender";

        public const string SendDateTime = "letterSendDateTime";
        public const string ReceiveDateTime = "letterReceiveDateTime";

        public const string CounterPartyType = "letterCounterPartyType";
        public const string OrganizationTitle = "letterOrganizationTitle";
        /// <summary>
        /// This key has no "letter" prefix, unlike the other keys. Keep it as it is so it still
        /// matches what is passed to CreateColumns.
        /// </summary>
        public const string OperatorName = "operatorName";

        /// <summary>
        /// A new array is built on each call, in the same order as the columns in CreateColumns,
        /// with widths in the second argument. Organisation title and operator name start hidden.
        /// </summary>
        public static ColumnSettings[] GetDefault()
        {
            return new[]
                {
                    ColumnSettings.CreateVisible(Status, 100),
                    ColumnSettings.CreateVisible(CounterPartyType, 150),
                    ColumnSettings.CreateVisible(Topic, 250),
                    ColumnSettings.CreateVisible(Category, 110),
                    ColumnSettings.CreateVisible(HasAttachments, 70),
                    ColumnSettings.CreateVisible(Sender, 150),
                    ColumnSettings.CreateVisible(Receiver, 150),
                    ColumnSettings.CreateVisible(SendDateTime, 130),
                    ColumnSettings.CreateVisible(ReceiveDateTime, 130),
                    ColumnSettings.CreateInvisible(OrganizationTitle, 150),
                    ColumnSettings.CreateInvisible(OperatorName, 150)
                };
        }
    }
}

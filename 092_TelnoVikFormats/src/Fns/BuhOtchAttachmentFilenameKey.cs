/*
 * Holds the string keys naming the attachment-file properties of an accounting report. Each
 * attachment kind has one public static string field, read as a plain value.
 */
namespace TelnoVik.Formats.Fns
{
    public static class BuhOtchAttachmentFilenameKey
    {
        public static string ExplanatoryNote = "FilenamePZ";
        public static string AuditReport = "FilenameAZ";
        public static string AuditingUnionsStatement = "FilenameZSHP";
        public static string Annotation = "FilenameAnnotation";
        public static string EquityChange = "FilenameEquityChange";
        public static string CashFlow = "FilenameCashFlow";
        public static string Clarification = "FilenameClarification";
        public static string MeansForActivities = "FilenameMeansForActivities";
    }
}

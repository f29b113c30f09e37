/*
 * Holds the string keys naming the attachment-file properties for purchase and sales books, their
 * additional sheets and the invoice logs. There is one static string field per attachment kind.
 */
namespace TelnoVik.Formats.Fns
{
    public static class NdsAttachmentFilenameKey
    {
        public static string PurchaseBook = "FilenameKnigaPokup";
        public static string AdditionalPurchaseBook = "FilenameKnigaPokupDL";
        public static string SalesBook = "FilenameKnigaProd";
        public static string AdditionalSalesBook = "FilenameKnigaProdDL";
        public static string InvoiceLog = "FilenameSvedVistSF";
        public static string ReceivedInvoiceLog = "FilenameSvedPolSF";
        public static string PersonIssuedInvoice = "FilenameSvedSF173_5";
    }
}
